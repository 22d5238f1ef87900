/*
 * Captures the screen as a PNG and shares it through an Android send intent with a score message.
 * ShareImage calls SSStart to rearrange the UI and pause time, then the coroutine waits, reads the
 * framebuffer, saves the file, sends the intent, and calls SSEnd to restore layout and time scale.
 * isProcessing blocks a second share until that sequence finishes; OnCompleted and OnCancelled
 * restore the UI and reset it the same way.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShareImageButton : MonoBehaviour
{
    private bool isProcessing = false;

    public GameObject GGControls;
    public GameObject GGCrawlIOText;
    public UIPosOffset MyOffset;
    public GameObject RateButton;

    /// <summary>
    /// Holds the offset replaced in SSStart so SSEnd can put it back.
    /// </summary>
    private int savedYOffset;

	public Diffusion diffusion;

	private string shareText = "My score in #tankio3d: ";
	private string gameLink = "\nDownload the game at:\nhttp://onelink.to/evv9tk";
	private string subject = "tankio 3D game";


    public void SSStart()
    {
        CanvasJoystick.Reset();
        // Shifts the controls 1000 units up for the capture; SSEnd returns them to zero.
        GGControls.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1000);
        GGCrawlIOText.SetActive(true);
        RateButton.SetActive(false);


        savedYOffset = MyOffset.yOffset;
        MyOffset.yOffset = -2058;
        MyOffset.Forced();

        // Pauses gameplay during the capture; WaitForEndOfFrame still resumes while timeScale is
        // 0, so the coroutine keeps running.
        Time.timeScale = 0;
    }

    public void SSEnd()
    {
        CanvasJoystick.Reset();
        GGControls.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        GGCrawlIOText.SetActive(false);
        RateButton.SetActive(true);

        MyOffset.yOffset = savedYOffset;
        MyOffset.Forced();

        Time.timeScale = 1;
    }

    public void ShareImage()
    {
        if (!isProcessing)
        {
            SSStart();
            StartCoroutine(ShareScreenshot());
        }
    }

    IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        // Two end-of-frame waits let the layout changes from SSStart render before the read;
        // ReadPixels must run at end of frame to get the finished image.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        // The name has one-second resolution, so two shares within the same second write to the
        // same file.
        string path = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        byte[] bytes = tex.EncodeToPNG();
        // The texture is freed once encoded; only the PNG bytes are needed from here on.
        Destroy(tex);
        File.WriteAllBytes(path, bytes);

        // The intent is built only on device; in the editor the file is saved and the UI restored
        // without sharing.
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            // The intent references the saved file by a file URI built from its path.
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + MainMenu.LastPlayerScore + gameLink);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }

        // Waits two more frames after launching the intent before restoring the UI and time scale.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        SSEnd();
        isProcessing = false;

    }

    void OnCompleted()
    {
        SSEnd();
        isProcessing = false;
    }

    void OnCancelled()
    {
        SSEnd();
        isProcessing = false;
    }

    private void Awake()
    {
        diffusion.eventReceiver = gameObject;
    }
}

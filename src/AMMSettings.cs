/*
 * Holds the game version as a compile-time string.
 */
using UnityEngine;

public class AMMSettings {
    public const string VERSION_NUMBER = "1.6";
}

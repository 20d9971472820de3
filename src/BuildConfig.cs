/*
 * Build-wide switches kept as static readonly fields. The ad and analytics classes read
 * BANNER_DISABLED, ADS_DEBUG and DISABLE_ANALYTICS at run time.
 */
using UnityEngine;

public class BuildConfig : MonoBehaviour
{
    public static readonly bool HIDE_ADS = false;
    public static readonly bool BANNER_DISABLED = true;
    public static readonly bool ADS_DEBUG = false;
    public static readonly bool DISABLE_ANALYTICS = false;
    public static readonly bool APK_UPLD = false;
    public static readonly bool DebugAi = false;
    public static readonly bool DebugAiMoves = false;
}

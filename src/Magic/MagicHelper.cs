/*
 * Extension that maps a RuntimePlatform value to a short platform folder name; for example,
 * RuntimePlatform.WindowsEditor becomes "Windows". The Windows editor and Windows player share one
 * name, and the three WSA player variants all map to "WSA".
 */
using System;
using UnityEngine;
namespace Magic
{
    public static class MagicHelper
    {
        /// <summary>
        /// Any platform that is not listed, including the macOS and Linux editors, throws
        /// NotImplementedException, so callers must run on one of the listed platforms.
        /// </summary>
        public static string ToFolderName(this RuntimePlatform _Platform)
        {
            switch (_Platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.PS4:
                    return "PS4";
                case RuntimePlatform.XboxOne:
                    return "Xbox";
                case RuntimePlatform.Switch:
                    return "Switch";
                case RuntimePlatform.WSAPlayerARM:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerX86:
                    return "WSA";
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                default:
                    throw new NotImplementedException();
            }
        }
    }
}

// A plain stand-in for the AndroidNativeFunctions plug-in (paid, served by no registry): on a device it reads
// the installed app's package info; here that is Application.identifier, which the host sets.
using UnityEngine;

public static class AndroidNativeFunctions
{
    public class AppInfo
    {
        public string packageName;
    }

    public static AppInfo GetAppInfo() => new AppInfo { packageName = Application.identifier };
}

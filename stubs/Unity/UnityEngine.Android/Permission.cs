// Stand-in for UnityEngine.Android's runtime permissions (a device): nothing is granted until RequestUserPermissions, which grants and calls back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Android
{
    public class PermissionCallbacks
    {
        public event Action<string> PermissionGranted;
        public event Action<string> PermissionDenied;
        public event Action<string> PermissionDeniedAndDontAskAgain;
        internal void Grant(string permission) => PermissionGranted?.Invoke(permission);
    }

    public struct Permission
    {
        static string File => Path.Combine(Application.persistentDataPath, "permissions.txt");
        static HashSet<string> Granted => System.IO.File.Exists(File) ? new HashSet<string>(System.IO.File.ReadAllLines(File)) : new HashSet<string>();

        public static bool HasUserAuthorizedPermission(string permission) => Granted.Contains(permission);

        public static void RequestUserPermissions(string[] permissions, PermissionCallbacks callbacks)
        {
            var granted = Granted;
            granted.UnionWith(permissions);
            System.IO.File.WriteAllLines(File, granted.ToArray());
            // Here every request is granted at once and only PermissionGranted fires; on Android
            // the user answers a system dialog and may deny.
            foreach (var p in permissions.Distinct()) callbacks?.Grant(p);
        }
    }
}

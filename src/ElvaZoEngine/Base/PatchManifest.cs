namespace ElvaZoEngine.Base
{
    /// <summary>
    /// The version manifest that the patch source answers at ServerSetting.PatchURL, as JSON with
    /// these keys (LitJson): the app versions the launcher compares the installed one with, and the
    /// resource version with its files, which lie beside the manifest (a file's address is its
    /// name resolved against PatchURL).
    /// </summary>
    public class PatchManifest
    {
        /// <summary>Current app version ("1.2.0"); an older installed app is offered the update.</summary>
        public string version;
        /// <summary>Oldest app version still allowed; an older installed app must update.</summary>
        public string minVersion;
        /// <summary>Version of the resources; newer than the one recorded on the device means a download.</summary>
        public long resVersion;
        /// <summary>The downloaded resources take effect only after the app restarts.</summary>
        public bool restart;
        /// <summary>The resource files of resVersion.</summary>
        public PatchFile[] files;

        /// <summary>
        /// One resource file: its name (the bundle name, the path under the download folder), its
        /// size in bytes and the MD5 of its bytes (hex).
        /// </summary>
        public class PatchFile
        {
            public string name;
            public long size;
            public string md5;
        }
    }
}

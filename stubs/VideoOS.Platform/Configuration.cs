// Stand-in for the video management system's SDK: the cameras are the .jpg files of the folder that the
// environment variable VIDEOOS_CAMERA_FOLDER names; no variable, or no such folder, gives no cameras.
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace VideoOS.Platform
{
    public class Configuration
    {
        public static readonly Configuration Instance = new Configuration();

        /// <summary>
        /// For Kind.Camera, one folder item whose children are the cameras.
        /// </summary>
        public Collection<Item> GetItemsByKind(Guid kind)
        {
            Collection<Item> items = new Collection<Item>();
            string folder = Environment.GetEnvironmentVariable("VIDEOOS_CAMERA_FOLDER");

            if (kind == Kind.Camera && Directory.Exists(folder))
            {
                items.Add(new Item(folder, FolderType.SystemDefined, HasChildren.Yes));
            }

            return items;
        }
    }
}

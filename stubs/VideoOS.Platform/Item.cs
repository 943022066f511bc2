// Stand-in for the video management system's SDK: an item is the camera folder or one .jpg file in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VideoOS.Platform
{
    public static class Kind
    {
        public static readonly Guid Camera = new Guid("19f6cbf3-b347-4a9e-9a27-c3f09f5d3a5a");
    }

    public enum FolderType
    {
        No,
        SystemDefined
    }

    public enum HasChildren
    {
        No,
        Yes
    }

    public class FQID
    {
        internal FQID(Guid kind, FolderType folderType, Guid objectId)
        {
            Kind = kind;
            FolderType = folderType;
            ObjectId = objectId;
        }

        public Guid Kind { get; private set; }
        public FolderType FolderType { get; private set; }
        public Guid ObjectId { get; private set; }
    }

    public class Item
    {
        internal Item(string filePath, FolderType folderType, HasChildren hasChildren)
        {
            FilePath = filePath;
            Name = Path.GetFileNameWithoutExtension(filePath);
            FQID = new FQID(Kind.Camera, folderType, ObjectIdOf(filePath));
            HasChildren = hasChildren;
        }

        public string Name { get; private set; }
        public FQID FQID { get; private set; }
        public HasChildren HasChildren { get; private set; }
        internal string FilePath { get; private set; }

        /// <summary>
        /// The folder's cameras, one per .jpg file; a camera has none.
        /// </summary>
        public List<Item> GetChildren()
        {
            List<Item> children = new List<Item>();
            if (HasChildren == HasChildren.No)
                return children;

            foreach (string file in Directory.GetFiles(FilePath, "*.jpg"))
            {
                children.Add(new Item(file, FolderType.No, HasChildren.No));
            }

            return children;
        }

        /// <summary>
        /// Made from the file's name, so the same file keeps its id from run to run.
        /// </summary>
        private static Guid ObjectIdOf(string filePath)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFileName(filePath))));
            }
        }
    }
}

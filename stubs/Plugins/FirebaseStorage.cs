// Stands in for the Firebase Storage SDK: the bucket is a local folder (persistentDataPath/FirebaseStorage); files are really copied.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        public StorageReference RootReference
        {
            get { return new StorageReference(""); }
        }

        // the bucket folder is taken from persistentDataPath on every call (the host may change it)
        internal static string BucketFolder
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "FirebaseStorage"); }
        }
    }

    public class StorageMetadata
    {
        public string Name { get; internal set; }
    }

    public class StorageReference
    {
        public string Path { get; }
        public string Name
        {
            get { return Path.Substring(Path.LastIndexOf('/') + 1); }
        }

        internal StorageReference(string path)
        {
            Path = path;
        }

        public StorageReference Child(string pathString)
        {
            return new StorageReference((Path + "/" + pathString).Trim('/'));
        }

        string BucketFile
        {
            get { return System.IO.Path.Combine(FirebaseStorage.BucketFolder, Path); }
        }

        static string LocalPath(string url)
        {
            return url.StartsWith("file://") ? url.Substring("file://".Length) : url;
        }

        public Task<StorageMetadata> PutFileAsync(string filePath)
        {
            try
            {
                string target = BucketFile;
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                File.Copy(LocalPath(filePath), target, true);
                // Done before returning, and only Name is set; the real SDK uploads asynchronously
                // and its metadata also carries path, bucket and size.
                return Task.FromResult(new StorageMetadata { Name = Name });
            }
            catch (Exception e)
            {
                return Task.FromException<StorageMetadata>(e);
            }
        }

        public Task GetFileAsync(string destinationFilePath)
        {
            try
            {
                string target = System.IO.Path.GetFullPath(LocalPath(destinationFilePath));
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                // A missing object faults the task with File.Copy's own exception, not with
                // Firebase's StorageException.
                File.Copy(BucketFile, target, true);
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }
}

// Helper for the Azurite stand-in of Azure blob storage: SAS URLs that CloudBlockBlob(new Uri(url)) reads and writes.
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.IO;

namespace ServiceBusStandIn
{
    public static class Blobs
    {
        public const string DefaultAccountUrl = "http://127.0.0.1:10000/devstoreaccount1";

        // Azurite's well-known development account and key.
        const string DevAccount = "devstoreaccount1";
        const string DevKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

        public static string Url(string accountUrl, string path)
        {
            CloudBlockBlob blob = GetBlob(accountUrl, path);
            SharedAccessBlobPolicy policy = new SharedAccessBlobPolicy();
            policy.Permissions = SharedAccessBlobPermissions.Read | SharedAccessBlobPermissions.Write | SharedAccessBlobPermissions.Create;
            policy.SharedAccessStartTime = DateTimeOffset.UtcNow.AddMinutes(-5);
            policy.SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(8);
            return blob.Uri.AbsoluteUri + blob.GetSharedAccessSignature(policy);
        }

        public static string Put(string accountUrl, string path, string file)
        {
            CloudBlockBlob blob = GetBlob(accountUrl, path);
            blob.UploadText(File.ReadAllText(file));
            return Url(accountUrl, path);
        }

        static CloudBlockBlob GetBlob(string accountUrl, string path)
        {
            int slash = path.IndexOf('/');
            if (slash <= 0 || slash == path.Length - 1)
            {
                throw new ArgumentException("expected CONTAINER/BLOB, got '" + path + "'");
            }
            CloudStorageAccount account = new CloudStorageAccount(new StorageCredentials(DevAccount, DevKey), new Uri(accountUrl), null, null, null);
            CloudBlobContainer container = account.CreateCloudBlobClient().GetContainerReference(path.Substring(0, slash));
            container.CreateIfNotExists();
            return container.GetBlockBlobReference(path.Substring(slash + 1));
        }
    }
}

// Stand-in for the Vimeo and Wistia upload APIs (services that can't be reached from here): an upload keeps the
// file under the folder it is given (the site's App_Data/VideoHosts/{service}/) and answers with a video id of the
// service's form, with no network.
using System;
using System.IO;

namespace VideoHosts
{
    public class VideoHostClient
    {
        public const string Vimeo = "Vimeo";
        public const string Wistia = "Wistia";

        readonly string service;
        readonly string apiKey;
        readonly string storageFolder;

        public VideoHostClient(string service, string apiKey, string storageFolder)
        {
            this.service = service;
            this.apiKey = apiKey;
            this.storageFolder = storageFolder;
        }

        // returns the new video's id: digits on Vimeo, ten letters and digits on Wistia
        public string Upload(string fileName, Stream content)
        {
            if (string.IsNullOrEmpty(apiKey))
                throw new UnauthorizedAccessException(service + ": no API key");
            string id = service == Vimeo
                ? (100000000 + (uint)Guid.NewGuid().GetHashCode() % 900000000).ToString()
                : Guid.NewGuid().ToString("N").Substring(0, 10);
            string folder = Path.Combine(storageFolder, service);
            Directory.CreateDirectory(folder);
            using (FileStream file = File.Create(Path.Combine(folder, id + Path.GetExtension(fileName))))
                content.CopyTo(file);
            return id;
        }
    }
}

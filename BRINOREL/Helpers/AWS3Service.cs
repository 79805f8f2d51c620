using System;
using System.IO;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace BRINOREL.Helpers
{
    /// <summary>
    /// Keeps message attachments in the S3 bucket under "attachments/" and gives short-lived
    /// addresses to read them. The service address, bucket and keys are set at start.
    /// </summary>
    public static class AWS3Service
    {
        public static string ServiceUrl { get; set; } = "https://s3.amazonaws.com";
        public static string BucketName { get; set; } = "brinorel-attachments";
        public static string AccessKey { get; set; } = string.Empty;
        public static string SecretKey { get; set; } = string.Empty;

        private static AmazonS3Client CreateClient()
        {
            var config = new AmazonS3Config
            {
                ServiceURL = ServiceUrl,
                ForcePathStyle = true,
                RequestChecksumCalculation = RequestChecksumCalculation.WHEN_REQUIRED,
                ResponseChecksumValidation = ResponseChecksumValidation.WHEN_REQUIRED
            };
            return new AmazonS3Client(new BasicAWSCredentials(AccessKey, SecretKey), config);
        }

        /// <summary>
        /// Stores the stream as "attachments/&lt;new id&gt;.&lt;extension&gt;" and returns the new id;
        /// the caller appends the extension. The stream stays open, so a send can be tried again.
        /// </summary>
        public static async Task<string> UploadPhoto(Stream stream, string extension)
        {
            var id = Guid.NewGuid().ToString();
            using (var client = CreateClient())
            {
                await client.PutObjectAsync(new PutObjectRequest
                {
                    BucketName = BucketName,
                    Key = "attachments/" + id + "." + extension,
                    InputStream = stream,
                    AutoCloseStream = false,
                    UseChunkEncoding = false
                });
            }
            return id;
        }

        /// <summary>
        /// A pre-signed GET address of "attachments/&lt;fileName&gt;", valid for 60 seconds.
        /// </summary>
        public static string GeneratePreSignedURL(string fileName)
        {
            using (var client = CreateClient())
            {
                return client.GetPreSignedURL(new GetPreSignedUrlRequest
                {
                    BucketName = BucketName,
                    Key = "attachments/" + fileName,
                    Verb = HttpVerb.GET,
                    Protocol = ServiceUrl.StartsWith("http://") ? Protocol.HTTP : Protocol.HTTPS,
                    Expires = DateTime.UtcNow.AddSeconds(60)
                });
            }
        }
    }
}

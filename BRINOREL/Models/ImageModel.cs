/*
 * Holds an image entry's id, path, label and content stream, with each setter going through the
 * inherited SetPropertyValue. A label containing "doc" makes the constructor use the fixed path
 * "Document.png" in place of the one given.
 */
using BRINOREL.ViewModels;
using System.IO;

namespace BRINOREL.Models
{
    public class ImageModel : BaseViewModel
    {
        int id;
        string path;
        string label;
        Stream stream;
        public int Id { get => id; set => SetPropertyValue(ref id, value); }
        public string Path { get => path; set => SetPropertyValue(ref path, value); }
        public string Label { get => label; set => SetPropertyValue(ref label, value); }
        public Stream Stream { get => stream; set => SetPropertyValue(ref stream, value); }

        public ImageModel(int id, Stream stream, string path, string label)
        {
            // This is an ordinal, case-sensitive check, so "report.doc" takes this branch and
            // "REPORT.DOC" does not. A null label throws NullReferenceException here.
            if (label.Contains("doc"))
            {
                this.Id = id;
                this.Path = "Document.png";
                this.Label = label;
                this.Stream = stream;
            }
            else
            {
                this.Id = id;
                this.Path = path;
                this.Label = label;
                this.Stream = stream;
            }
        }

        public ImageModel()
        {
        }
    }
}

// Stand-in for the FenteNix native image picker plug-in (FenteNix.ImagePicker, ImagePickerData). The device is
// played by the environment: the picked image is the file named by IMAGE_PICKER_FILE; when it is unset nothing is picked.
using System;

namespace FenteNix
{
    public class ImagePickerData
    {
        public bool bestFit;
        public ImageResultFunc callback;
        public string fileName;
        public string fileSubDir;
        // name of the object the picker reports back to
        public string gameObject;
        public int maxHeight;
        public int maxWidth;
        public int quality;
        public bool showCamera;
        public bool useDefault;
    }

    public class ImagePicker
    {
        public void StartImagePicker(ImagePickerData data)
        {
            string path = Environment.GetEnvironmentVariable("IMAGE_PICKER_FILE");
            if (!string.IsNullOrEmpty(path))
            {
                data.callback(path);
            }
        }
    }
}

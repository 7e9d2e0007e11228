/*
 * Declares a delegate that receives the path to an image as a string.
 */
using System;
using UnityEngine;

namespace FenteNix
{
    public delegate void ImageResultFunc(String pathToImg);
}

/*
 * Callbacks receiving scanned card bytes plus an option, or an image path.
 */
using System;

namespace IDWedgePro
{
    public delegate void CardScanDelegate(byte[] content, Int32 option);
    public delegate void ImageScanDelegate(string imagePath);
}

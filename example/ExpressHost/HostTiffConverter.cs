using System;
using System.Collections.Generic;
using System.IO;
using BitMiracle.LibTiff.Classic;
using Kofax.Eclipse.Base;

namespace ExpressHost
{
    /// <summary>
    /// A plain stand-in for the capture host's own TIFF output converters, to which the
    /// connector's TIFF attachment type hands its "Kofax" and "TechNote2" formats (found by id
    /// among the exporters that the host passes in). It writes the document's page images, in
    /// order, into one multi-page TIFF: bitonal pages as CCITT Group 4, the others as 8-bit grey
    /// or RGB with LZW, each with its own resolution.
    /// </summary>
    public class HostTiffConverter : IDocumentOutputConverter
    {
        public HostTiffConverter(Guid id, string name)
        {
            Id = id;
            // The name doubles as the description.
            Name = Description = name;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string Description { get; }
        public string DefaultExtension => ".TIF";
        public bool IsCustomizable => false;

        /// <summary>
        /// There are no settings: nothing is written and nothing is read.
        /// </summary>
        public void SerializeSettings(Stream output)
        {
        }

        public void DeserializeSettings(Stream input)
        {
        }

        public void Setup(IDictionary<string, string> releaseData)
        {
        }

        public void Setup(IDictionary<string, string> releaseData, List<IDocument> documents)
        {
        }

        public void Convert(IDocument document, string outputFileName)
        {
            // Opening with "w" replaces any existing file. Each source page becomes one directory
            // of it.
            using (var output = Tiff.Open(outputFileName, "w"))
            {
                for (var number = 1; number <= document.PageCount; number++)
                {
                    using (var page = Tiff.Open(document.GetPage(number).OutputFileName, "r"))
                    {
                        int width = page.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), height = page.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                        var samples = page.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
                        // A missing photometric tag reads as 0, which is MINISWHITE. With one
                        // sample such a page counts as grey.
                        var photometric = (Photometric)(page.GetField(TiffTag.PHOTOMETRIC)?[0].ToInt() ?? 0);
                        // Missing bit depth and sample count take the TIFF default of 1, so a page
                        // without them counts as bitonal.
                        var bitonal = 1 == page.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt() && 1 == samples;
                        // Palette images have one sample but are neither photometric, so they are
                        // written as RGB.
                        var grey = 1 == samples && (Photometric.MINISWHITE == photometric || Photometric.MINISBLACK == photometric);
                        output.SetField(TiffTag.IMAGEWIDTH, width);
                        output.SetField(TiffTag.IMAGELENGTH, height);
                        output.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                        // The page index counts from 0, followed by the total page count.
                        output.SetField(TiffTag.PAGENUMBER, number - 1, document.PageCount);
                        // The whole page goes into a single strip.
                        output.SetField(TiffTag.ROWSPERSTRIP, height);
                        output.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                        // Resolution is copied only where the source page has it. Otherwise the
                        // page has none.
                        foreach (var tag in new[] { TiffTag.XRESOLUTION, TiffTag.YRESOLUTION, TiffTag.RESOLUTIONUNIT })
                        {
                            var value = page.GetField(tag);
                            if (null != value)
                                output.SetField(tag, value[0].Value);
                        }

                        if (bitonal)
                        {
                            // The decoded rows, as they are.
                            output.SetField(TiffTag.BITSPERSAMPLE, 1);
                            output.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                            // The source photometric is kept, because the rows are copied
                            // undecoded and black and white would otherwise swap.
                            output.SetField(TiffTag.PHOTOMETRIC, photometric);
                            output.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                            var row = new byte[page.ScanlineSize()];
                            for (var y = 0; y < height; y++)
                            {
                                page.ReadScanline(row, y);
                                output.WriteScanline(row, y);
                            }
                        }
                        else
                        {
                            // Any other page is read as RGBA, whatever its compression.
                            var raster = new int[width * height];
                            // TOPLEFT puts the top row first in the raster, matching the scanline
                            // order written below.
                            page.ReadRGBAImageOriented(width, height, raster, Orientation.TOPLEFT);
                            output.SetField(TiffTag.BITSPERSAMPLE, 8);
                            output.SetField(TiffTag.SAMPLESPERPIXEL, grey ? 1 : 3);
                            output.SetField(TiffTag.PHOTOMETRIC, grey ? Photometric.MINISBLACK : Photometric.RGB);
                            output.SetField(TiffTag.COMPRESSION, Compression.LZW);
                            // One byte per pixel for grey and three for RGB: a 1000-pixel row
                            // takes 1000 or 3000 bytes. Alpha is dropped.
                            var row = new byte[width * (grey ? 1 : 3)];
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    var pixel = raster[y * width + x];
                                    // RGBA reading gives grey pixels equal R, G and B, already
                                    // black-is-zero, so R alone is written as MINISBLACK.
                                    if (grey)
                                        row[x] = (byte)Tiff.GetR(pixel);
                                    else
                                    {
                                        row[x * 3] = (byte)Tiff.GetR(pixel);
                                        row[x * 3 + 1] = (byte)Tiff.GetG(pixel);
                                        row[x * 3 + 2] = (byte)Tiff.GetB(pixel);
                                    }
                                }
                                output.WriteScanline(row, y);
                            }
                        }
                        // This closes the page's directory before the next page's tags are set.
                        output.WriteDirectory();
                    }
                }
            }
        }
    }
}

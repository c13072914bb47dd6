/*
 * Declares the fileformats verb, whose WriteText prints extended help about input image files to
 * the console. It writes three blocks in order: an introduction to .sim, .tif and .raw inputs, a
 * sample .mhd header, and an explanation of each header key. Nothing is read or parsed; all text
 * is fixed.
 */
using System;
using CommandLine;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("fileformats", HelpText = "Shows more detailed help about image file formats.")]
    public class FileFormatsStartupOptions
    {

        /// <summary>
        /// Takes no input and only writes to standard output.
        /// </summary>
        public
        void WriteText()
        {
            // The empty first and last entries print blank lines around the introduction.
            string[] formatted_text = { "",
                "File format information:",
                "------------------------",
                "There are several kinds of input files to be used with this program, notably image files",
                "or image file stacks. This help is mostly about how to correctly write a .mhd file, which",
                "may be used to read in a .tif or raw input image stack.",
                "",
                "DPEvaluation currently uses three types of input image files: .sim, .tif and .raw",
                "The two latter ones need a second file .mhd to supply the information which cannot",
                "be stored in the metadata of a .tif file and, of course, not in a .raw file.",
                "",
                "A .mhd file is a pure text file with one parameter definition per line.",
                "There's basically no particular order in which the parameters have to be listed.",
                "",
                "Here's am example of a .mhd file, we'll discuss the parameters in more detail below.",
                "Note that .tif and .raw input image files are not passed as an argument, but their names",
                "are listed in the .mhd file.",
                "",
                ""
            };
            // Each entry is printed as its own line.
            foreach (string line in formatted_text)
                Console.WriteLine(line);

            // Each entry is one key-value line of the sample header, written as it would appear in
            // a .mhd file.
            string[] mhd_sample = {
                "ObjectType = Image","NDims = 3","BinaryData = True",
                "DimSize = 800 800 672","Offset = -88.0 -69.97566386664636 -44.30511411057268",
                "ElementSize = 0.22 0.22 0.22","ElementSpacing = 0.22 0.22 0.22",
                "ElementType = MET_USHORT","BinaryDataByteOrderMSB = False",
                "ElementDataFile = Rotated_0000.tif","CenterOfRotation = -0.307350306164776 18.0243361333536 -31.1451018653945",
                "StructureElementZPosMM = -5.34",
                "StructureOffset = -250"
            };

            // The first entry is printed before the loop, which starts at index 1, so all sample
            // lines come out once and in order.
            Console.WriteLine( mhd_sample[0] );
            for (int index = 1; index < mhd_sample.Length; ++index)
                Console.WriteLine( mhd_sample[index] );

            // The key descriptions follow the sample's order and also cover ElementByteOrderMSB,
            // which the sample does not use.
            string[] formatted_text2 = {
                "",
                "Now let's take a closer look at those parameters.",
                "",
                "ObjectType:                Ignored and can be omitted.",
                "",
                "NDims:                     This parameter must be = 3, since other values would not make sense.",
                "",
                "BinaryData:                Ignored and can be omitted.",
                "",
                "DimSize:                   <width> <height> <number of frames in stack>, no commas or semicolons",
                "                           between the numbers.",
                "",
                "Offset:                    3D offset in millimeters. In .sim files, this information is in the",
                "                           xml metadata. Default values are [0.0 0.0 0.0], no commas or semicolon",
                "                           between numbers.",
                "",
                "ElementSpacing:            X Y Z voxel spacing in millimeters, where X is the distance between the",
                "                           centers of the voxels along the x-dimension, Y is the spacing in the",
                "                           y-dimension, and Z is the spacing in the z-dimension.",
                "",
                "ElementSize:               where X Y Z represent the voxel size in millimeters in x-, y-, and",
                "                           z-dimensions respectively. NOTE: If ElementSize is not specified, it ",
                "                           is assumed to be equal to ElementSpacing. If neither is specified, ",
                "                           both are assumed to be 1.",
                "",
                "ElementType:               Currently, only MET_USHORT and MET_FLOAT pixel formats can be processed",
                "                           in a way that makes senss.",
                "",
                "BinaryDataByteOrderMSB:    Indicates that pixel format is in MSB. (On Intel platforms, data is",
                "                           usually in LSB format.)",
                "ElementByteOrderMSB:       Same as BinaryDataByteOrderMSB.",
                "",
                "ElementDataFile:           Name of the actual image data file. Only .tif and .raw files are permitted.",
                "",
                "CenterOfRotation:          3D Coordinates of the center of rotation in millimeters. In .sim files, this",
                "                           information is in the xml metadata. Default values are [0.0 0.0 0.0],",
                "                           no commas or semicolon between numbers.",
                "",
                "StructureElementZPosMM:    Z dimensional position in millimeters. In .sim files, this information is",
                "                           in the xml metadata. Default values are [0.0 0.0 0.0], no commas or",
                "                           semicolon between numbers.",
                "",
                "StructureOffset:           Structure offset in millimeters.",
                "",
                ""
            };
            // This block ends with two empty entries, so the help finishes with blank lines.
            foreach (string line in formatted_text2)
                Console.WriteLine(line);
        }
    }

}

/*
 * Builds a settings record for one chip from a short name. The constructor matches the name
 * against three fixed profiles and fills the public fields with register address strings, gamma
 * file paths and a gamma scaler, which callers then read directly. Paths are resolved against the
 * process's current directory when the object is created, so a later change of working directory
 * does not update them.
 */
using System;


namespace pubfunc

{
        public class IspProfile
        {
                public string ispName;
                public string ispCode;
                /// <summary>
                /// Address fields hold hexadecimal digits as text with no prefix. Some profiles set
                /// a field to an empty string, while a field that no case assigns stays null.
                /// </summary>
                public string flashBufferAddress;
                public string dciAddress;
                public string frameSizeAddress;
                public string gammaCode;
                public string gammaPath;
                /// <summary>
                /// This stays 0 for "none", for any unmatched name and for "61", so callers can't
                /// tell these cases apart by this field alone.
                /// </summary>
                public int gammaScaler;
                public string ltmAddress;
                public string xmlPath;

                public IspProfile(string name)
                {
                        ispName = name;
                        // There is no default case, so an unrecognized name raises no error and
                        // leaves every field but ispName null or 0.
                        switch (name)
                        {
                                case "none":
                                        break;
                                case "51e":
                                        ispCode = "FH8515";
                                        flashBufferAddress = "";
                                        dciAddress = "";
                                        frameSizeAddress = "11912001f0";
                                        gammaCode = Environment.CurrentDirectory + "\\FH51E\\gamma_code.dat";
                                        gammaPath = Environment.CurrentDirectory + "\\FH51E\\gamma.dat";
                                        gammaScaler = 2;
                                        ltmAddress = "";
                                        // The folder path keeps its trailing backslash so that a
                                        // file name can be appended to it directly.
                                        xmlPath = Environment.CurrentDirectory + "\\FH51E\\";
                                        break;
                                case "52":
                                        ispCode = "FH8520";
                                        flashBufferAddress = "c0102000";
                                        dciAddress = "10001e00";
                                        frameSizeAddress = "119120026c";
                                        // For "52", the gamma files come from a VALTEVIO folder
                                        // rather than the FH-prefixed folders used by the other
                                        // two profiles.
                                        gammaCode = Environment.CurrentDirectory + "\\VALTEVIO\\gamma_code.dat";
                                        gammaPath = Environment.CurrentDirectory + "\\VALTEVIO\\gamma.dat";
                                        gammaScaler = 8;
                                        ltmAddress = "91280800";
                                        xmlPath = Environment.CurrentDirectory + "\\VALTEVIO\\";
                                        break;
                                case "61":
                                        ispCode = "FH8610";
                                        flashBufferAddress = "";
                                        dciAddress = "9b880010";
                                        frameSizeAddress = "";
                                        gammaCode = Environment.CurrentDirectory + "\\FH61\\gamma_code.dat";
                                        gammaPath = Environment.CurrentDirectory + "\\FH61\\gamma.dat";
                                        gammaScaler = 0;
                                        ltmAddress = "";
                                        xmlPath = Environment.CurrentDirectory + "\\FH61\\";
                                        break;
                        }
                }
        }
}

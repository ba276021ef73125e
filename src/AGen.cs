/*
 * Turns text and byte buffers into a scrambled form and back, using keys held in the class.
 * EnString and DeString are a matching pair for strings: each character is XORed with a cycling
 * key character, its position and the text length, then split into three printable characters
 * stored in three equal blocks; DecodeSegments reads the same layout with the second key.
 * TransformBytes scrambles bytes in place with the 32-byte _byHash array, and TransformFile
 * applies it to whole files. LoadEncodedFile decodes a file into the instance buffer, after which
 * ReadLine, Position and WriteBufferToFile work on that buffer.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Data;
using System.IO;

namespace SyvoTo
{
	// ///////////////////////////////////////////////////////////////////////
	//
	// AGen Utility Class
	//

    public class AGen
    {
        // Encrypt/decyrpt keys
        private static string _csKeyC = "KEY_C_PLACEHOLDER";
        /// <summary>
        /// DecodeSegments reads with this key while EnString and DeString share the one above, so a
        /// string only round-trips when both sides use the same key.
        /// </summary>
        private static string _csKeyD = "KEY_D_PLACEHOLDER";

        // Other global variables
        private byte[] _byHash;

        // Class global variables
        private byte[] _byData;
        /// <summary>
        /// Count of valid bytes in _byData, set by LoadEncodedFile; it bounds ReadLine, the
        /// Position setter and WriteBufferToFile.
        /// </summary>
        private int   _nBytesRead;
        /// <summary>
        /// Read cursor into _byData; LoadEncodedFile resets it to 0 and ReadLine moves it past each
        /// line ending.
        /// </summary>
        private int _nPos;
        /// <summary>
        /// Cleared at the start of LoadEncodedFile and WriteBufferToFile and set to a prefixed
        /// exception message when they throw; the other methods leave it as it is.
        /// </summary>
        private string errorText;

		// /////////////////////////////////////////////////////////////////////////
		//
		// Default Constructor/Destructor
		//

		public AGen()
		{
			// Repeating key for TransformBytes; its length of 32 is where the key index wraps back
			// to 0.
			_byHash		  = new byte[32]; // 32-byte key placeholder
			errorText = String.Empty;
		}

		// /////////////////////////////////////////////////////////////////////////
		//
		// Status/Error Reporting Routines
		//

		public string ErrorMessage
		{
			get { return errorText; }
		}

		// /////////////////////////////////////////////////////////////////////////
		//
		// Encryption/Decryption Routines
		//

        public string DecodeSegments(string inStr)
        {
            // Must start with a string
            inStr = inStr.Trim();
            int inLen = inStr.Length;
            // Trimming cannot damage encoded input because every encoded character is 34 or
            // higher, above the space character; a length not divisible by 3, such as 10, yields
            // an empty string.
            if (inLen == 0) return String.Empty;

            // Set needed thirds
            int half = inLen / 3;

            // Must end on a 3 multiple
            if ((half * 3) != inLen) return String.Empty;

            // Get the group thirds
            string grpThirdA, grpThirdB, grpThirdC;
            grpThirdA = inStr.Substring(0, half);
            grpThirdB = inStr.Substring(half, half);
            grpThirdC = inStr.Substring(half * 2, half);

            // Loop vars
            int v1, v2, v3;
            // Works like DeString except the key is _csKeyD; the key index restarts at 0 on every
            // call, so the result depends only on the input string.
            int keyIndex = 0;

            // Output string
            StringBuilder outStrBld = new StringBuilder();

            // Loop through
            for (int i = 0; i < half; i++)
            {
                // Get current byte set chars
                v1 = grpThirdA[i];
                v2 = grpThirdB[i];
                v3 = grpThirdC[i];

                // Remove the bias
                v1 -= 36;
                v2 -= 38;
                v3 -= 34;

                // Combine the thirds
                v1 = v1 + v2 + v3;

                // Get key option
                v2 = _csKeyD[keyIndex++];

                // Inc and wrap when needed
                if (keyIndex == _csKeyD.Length) keyIndex = 0;

                // Do final byte decryption
                v1 ^= (v2 + i + half);

                // Mask off any extra garbage
                v1 &= 0xff;

                // Add it to string
                outStrBld.Append((char)v1);
            }

            // Good
            return outStrBld.ToString();
        }

        /// <summary>
        /// Encodes each character into three printable characters; the result is three times the
        /// trimmed length, laid out as all A parts, then all B parts, then all C parts, the layout
        /// DeString splits apart.
        /// </summary>
        public string EnString(string inStr)
        {
            // Must start with a string
            inStr = inStr.Trim();
            int inLen = inStr.Length;
            // Leading and trailing whitespace is removed before encoding, so it never survives a
            // round trip; empty or all-space input returns an empty string.
            if (inLen == 0) return String.Empty;

            StringBuilder[] outStrBldA = new StringBuilder[3];
            outStrBldA[0] = new StringBuilder();				// ThirdA
            outStrBldA[1] = new StringBuilder();				// ThirdB
            outStrBldA[2] = new StringBuilder();				// ThirdC

            // Loop vars
            int v1, v2;
            int hVal, thirdA, thirdB, thirdC;
            int keyIndex = 0;

            // Loop through
            for (int i = 0; i < inLen; i++)
            {
                // Get char
                v1 = (int)inStr[i];

                // Add key stuff
                v2 = _csKeyC[keyIndex++];
                // Inc and wrap when needed
                if (keyIndex == _csKeyC.Length) keyIndex = 0;

                // Do first byte encryption
                v1 ^= (v2 + i + inLen);

                // Mask off any extra garbage
                v1 &= 0xff;

                // Split it into 3
                hVal    = v1 / 3;
                // The XOR above and the mask leave a byte in 0-255, so a character above 255 keeps
                // only its low 8 bits. The byte is split as two equal thirds plus a remainder: 200
                // gives 66, 66 and 68.
                thirdA  = hVal;
                thirdC  = hVal;

                // thirdB takes the remainder, so it is hVal plus v1 mod 3 and ranges 0-87, while
                // thirdA and thirdC range 0-85.
                thirdB = v1 - (thirdA + thirdC);

                // Add bias of 33, (int)'!'
                thirdA += (33 + 3);
                thirdB += (33 + 5);
                // With these offsets A lands in 36-121, B in 38-125 and C in 34-119, all
                // printable; for 200 the three characters are 102, 106 and 100.
                thirdC += (33 + 1);

                // Must be ascii 33 - 126
                outStrBldA[0].Append((char)thirdA);
                outStrBldA[1].Append((char)thirdB);
                outStrBldA[2].Append((char)thirdC);
            }

            // Combine and put out
            return outStrBldA[0].ToString() +
                   outStrBldA[1].ToString() +
                   outStrBldA[2].ToString();
        }

        /// <summary>
        /// Reverses EnString: the input must be the whole three-block string, and its third equals
        /// the plaintext length, which is why half here matches inLen in EnString's XOR.
        /// </summary>
        public string DeString(string inStr)
        {
            // Must start with a string
            inStr = inStr.Trim();
            int inLen = inStr.Length;
            if (inLen == 0) return String.Empty;

            // Set needed thirds
            int half = inLen / 3;

            // Must end on a 3 multiple
            if ((half * 3) != inLen) return String.Empty;

            // Get the group thirds
            string grpThirdA, grpThirdB, grpThirdC;
            // half is one third of the length; position i of each block belongs to the same output
            // character, so 9 characters give three blocks of 3 and 3 output characters.
            grpThirdA = inStr.Substring(0, half);
            grpThirdB = inStr.Substring(half, half);
            grpThirdC = inStr.Substring(half * 2, half);

            // Loop vars
            int v1, v2, v3;
            int keyIndex = 0;

            // Output string
            StringBuilder outStrBld = new StringBuilder();

            // Loop through
            for (int i = 0; i < half; i++)
            {
                // Get current byte set chars
                v1 = grpThirdA[i];
                v2 = grpThirdB[i];
                v3 = grpThirdC[i];

                // Remove the bias
                v1 -= 36;
                // Subtracting 36, 38 and 34 undoes EnString's offsets, and the sum rebuilds the
                // masked byte: 102, 106 and 100 become 66 + 68 + 66 = 200, and XOR with the same
                // key character, index and length restores the original.
                v2 -= 38;
                v3 -= 34;

                // Combine the thirds
                v1 = v1 + v2 + v3;

                // Get key option
                v2 = _csKeyC[keyIndex++];

                // Inc and wrap when needed
                if (keyIndex == _csKeyC.Length) keyIndex = 0;

                // Do final byte decryption
                v1 ^= (v2 + i + half);

                // Mask off any extra garbage
                v1 &= 0xff;

                // Add it to string
                outStrBld.Append((char)v1);
            }

            // Good
            return outStrBld.ToString();
        }

		// /////////////////////////////////////////////////////////////////////////
		//
		// File Encryption/Decryption Routines
		//

        public bool LoadEncodedFile(string src)
        {
            // Reads the whole file into _byData in one call and decodes it in place with
            // TransformBytes in the decrypt direction; the decoded bytes then feed ReadLine and
            // WriteBufferToFile.
            errorText = String.Empty;

            FileStream fs = null;
            // The cursor is reset before anything can fail, so a failed load still leaves _nPos at
            // 0.
            _nPos = 0;

            try
            {
                fs = File.OpenRead(src);
                _nBytesRead = (int)fs.Length;
                _byData = new byte[_nBytesRead];

                int read = fs.Read(_byData, 0, _nBytesRead);

                fs.Close();
                fs.Dispose();
                fs = null;

                // A short read returns false with errorText still empty.
                if (_nBytesRead != read) return false;

                // The whole buffer goes through in one call so the key cycle and position count
                // start at the file's first byte, matching how TransformFile encrypted it.
                TransformBytes(_byData, _nBytesRead, false);
                
                return true;
            }
            catch (Exception e)
            {
                // The stream may already be closed and nulled if the exception came after the
                // read, so it is only closed here when still open.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
                errorText = "EzU: " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes _byData and _nBytesRead as LoadEncodedFile left them, so it needs a successful
        /// load first; the written bytes are the decoded form.
        /// </summary>
        public bool WriteBufferToFile(string tar)
        {
            errorText = String.Empty;

            FileStream fs = null;

            try
            {
                // If Common.SafeDelete reports failure, the exception below sends control to the
                // catch, leaving errorText as "EzD: Could not delete target file".
                if (!Common.SafeDelete(tar))
                {
                    throw new Exception("Could not delete target file");
                }

                fs = File.Create(tar);
                fs.Write(_byData, 0, _nBytesRead);

                fs.Close();
                fs.Dispose();
                fs = null;
            
                return true;
            }
            catch (Exception e)
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
                errorText = "EzD: " + e.Message;
                return false;
            }
        }

        public int Position
        {
            get { return _nPos; }
            // Values outside 0 to _nBytesRead - 1 are ignored without error, so the cursor cannot
            // be set to the end, and nothing is accepted before a file is loaded.
            set
            {
                if (value >= 0 && value < _nBytesRead)
                {
                    _nPos = value;
                }
            }
        }

        /// <summary>
        /// Returns the next line of the decoded buffer and advances _nPos past its LF; it returns
        /// false only when the cursor is already at the end.
        /// </summary>
        public bool ReadLine(out string data)
        {
            data = String.Empty;

            if (_nPos >= _nBytesRead) return false;

            byte b;
            int start = _nPos;
            int size = 0;

            while (_nPos < _nBytesRead)
            {
                b = _byData[_nPos++];
                // CR bytes are skipped and not counted; the text is taken as size bytes from
                // start, so "ab" CR LF yields "ab".
                if (b == 13) continue;
                if (b == 10) break;
                size++;
            }

            // A blank line still returns true with empty data, and a last line with no LF is
            // returned up to the buffer end.
            if (size > 0)
            {
                // Code page 1252 maps each byte to exactly one character.
                data = Encoding.GetEncoding(1252).GetString(_byData, start, size);
            }


            return true;
        }

        public enum RStatus
        {
            OK,
            EOF,
            Error
        }

        /// <summary>
        /// Reads src whole, transforms it in the direction enc selects and writes tar. The target
        /// is deleted first, so on a short read tar is already gone when false is returned, and on
        /// any exception tar is deleted again; errorText is not set here.
        /// </summary>
        public bool TransformFile(string src, string tar, bool enc)
        {
            if (!Common.SafeDelete(tar)) return false;
            FileStream fs = null;

            try
            {
                fs = File.OpenRead(src);

                byte[] byData = new byte[fs.Length];
                int size = (int)fs.Length;
                int got = fs.Read(byData, 0, size);

                fs.Close();
                fs.Dispose();
                fs = null;

                if (size != got)
                {
                    return false;
                }

                TransformBytes(byData, size, enc);

                fs = File.Create(tar);
                fs.Write(byData, 0, size);

                fs.Close();
                fs.Dispose();
                fs = null;

                return true;
            }
            catch
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
                Common.SafeDelete(tar);
                return false;
            }
        }

        /// <summary>
        /// Scrambles or restores size bytes in place. Encrypt XORs with the next _byHash byte,
        /// swaps bits 0 and 4, then XORs with the position mod 256; decrypt runs the same steps in
        /// reverse order, and since the swap is its own inverse the directions undo each other.
        /// </summary>
        public void TransformBytes(byte[] data, int size, bool enc)
        {
            int v1;
            int _nIndex=0;
            int tr0, tr1;
            int i=0;

            for (int j = 0; j < size; j++)
            {
                v1 = data[j];

                // Encrypt
                if (enc)
                {
                    v1 ^= _byHash[_nIndex++];
                    // Bit 0 and bit 4 are cleared and set crosswise: 0x01 becomes 0x10, 0x10
                    // becomes 0x01, and 0x11 or 0x00 stay unchanged.
                    tr0 = v1 & 1;
                    tr1 = v1 & (1 << 4);
                    if (tr0 != 0) v1--;
                    if (tr1 != 0) v1 -= (1 << 4);
                    if (tr0 != 0) tr0 = (1 << 4);
                    if (tr1 != 0) tr1 = (1 << 0);
                    v1 |= tr0;
                    v1 |= tr1;
                    // i always equals j; masking makes the position value repeat every 256 bytes.
                    v1 ^= (i & 0xff);
                }

                // Decrypt
                else
                {
                    v1 ^= (i & 0xff);
                    tr0 = v1 & 1;
                    tr1 = v1 & (1 << 4);
                    if (tr0 != 0) v1--;
                    if (tr1 != 0) v1 -= (1 << 4);
                    if (tr0 != 0) tr0 = (1 << 4);
                    if (tr1 != 0) tr1 = (1 << 0);
                    v1 |= tr0;
                    v1 |= tr1;
                    v1 ^= _byHash[_nIndex++];
                }

                data[j] = (byte)(v1 & 0xff);
                i++;

                // The hash index and position start at 0 on each call, so data must be transformed
                // in a single call to match; chunked calls would restart both.
                if (_nIndex == _byHash.Length) _nIndex = 0;
            }
        }
    }
}

/*
 * Decompresses a GZip byte array into a new byte array, reading the whole stream through an
 * in-memory buffer.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Jalnero.Lib.Utility.DataTypeHelper
{
    public class clsByte
    {
        //解压缩GZip字节数组
        public static byte[] Decompress(byte[] bInput)
        {
            byte[] bReturn = null;
            try
            {
                // Disposing the GZipStream also disposes the input MemoryStream it wraps.
                using (GZipStream gzStream = new GZipStream(new MemoryStream(bInput), CompressionMode.Decompress))
                using (MemoryStream msOutput = new MemoryStream())
                {
                    gzStream.CopyTo(msOutput);
                    bReturn = msOutput.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bReturn;
        }
    }
}

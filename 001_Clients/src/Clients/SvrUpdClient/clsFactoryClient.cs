/*
 * Wraps each call to the update service's FactoryClient proxy in its own proxy, built from the
 * "BasicHttpBinding_IFactory" endpoint configuration. Each proxy is closed after a successful call
 * and aborted after a failed one. Every method except GetUpdateVersion rethrows the failure.
 * GetUpdateVersion returns the value "WebServiceClosed" instead. ReadByteFromFile decompresses the
 * service's payload before returning it, so callers get the file's plain bytes.
 */
using System;
using System.Data;
using Jalnero.Lib.Utility.DataTypeHelper;

namespace Jalnero.Lib.SvrUpdClient
{
    public class clsFactoryClient
    {
        static public DataTable GetUpdateFileList()
        {
            DataTable dtReturn = null;
            SvrUpdClient.SvcRef.FactoryClient Proxy = null;
            try
            {
                Proxy = new SvcRef.FactoryClient("BasicHttpBinding_IFactory");
                dtReturn = Proxy.GetUpdateFileList();
                // Close is reached only after the call returns. If the call throws, the catch
                // aborts the proxy instead, because a faulted channel cannot be closed normally.
                Proxy.Close();
            }
            catch (Exception ex)
            {
                if (Proxy != null) Proxy.Abort();
                throw ex;
            }
            return dtReturn;
        }

        static public string GetUpdateVersion()
        {
            string strReturn = "";

            SvrUpdClient.SvcRef.FactoryClient Proxy = null;
            try
            {
                Proxy = new SvrUpdClient.SvcRef.FactoryClient("BasicHttpBinding_IFactory");
                strReturn = Proxy.GetUpdateVersion();
                Proxy.Close();
            }
            catch { if (Proxy != null) Proxy.Abort(); return "WebServiceClosed"; }

            return strReturn;
        }

        static public string[] GetUpdateExCopy()
        {
            string[] strReturn = null;
            SvrUpdClient.SvcRef.FactoryClient Proxy = null;
            try
            {
                Proxy = new SvrUpdClient.SvcRef.FactoryClient("BasicHttpBinding_IFactory");
                strReturn = Proxy.GetUpdateExCopy();
                Proxy.Close();
            }
            catch (Exception ex)
            {
                if (Proxy != null) Proxy.Abort();
                throw ex;
            }
            return strReturn;
        }


        static public string[] GetUpdateExMd5()
        {
           string[] strReturn = null;
           SvrUpdClient.SvcRef.FactoryClient Proxy = null;
           try
           {
               Proxy = new SvrUpdClient.SvcRef.FactoryClient("BasicHttpBinding_IFactory");
               strReturn = Proxy.GetUpdateExMd5();
               Proxy.Close();
           }
           catch (Exception ex)
           {
               if (Proxy != null) Proxy.Abort();
               throw ex;
           }
           return strReturn;
        }

        static public byte[] ReadByteFromFile(string strFilePath)
        {
            byte[] strReturn = null;
            SvrUpdClient.SvcRef.FactoryClient Proxy = null;
            try
            {
                Proxy = new SvrUpdClient.SvcRef.FactoryClient("BasicHttpBinding_IFactory");
                byte[] bCompress = Proxy.ReadByteFromFile(strFilePath);
                // Decompression runs before Close, so a corrupt payload aborts the proxy and is
                // rethrown just like a network failure.
                strReturn = clsByte.Decompress(bCompress);
                Proxy.Close();
            }
            catch (Exception ex)
            {
                if (Proxy != null) Proxy.Abort();
                throw ex;
            }
            return strReturn;
        }
    }
}

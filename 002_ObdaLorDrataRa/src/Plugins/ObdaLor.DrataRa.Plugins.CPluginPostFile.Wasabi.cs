/*
 * Exposes an uploaded HTTP file to plugins as its name, length, content type and bytes. Every
 * property reads straight from the wrapped HttpPostedFile at the moment it is asked for.
 */
using System.Web;
using System.Runtime.CompilerServices;

namespace ObdaLor.DrataRa.Plugins
{
  public class CPluginPostFile : CMarshalByRefObject
  {
    private HttpPostedFile file;
    
    internal CPluginPostFile(HttpPostedFile file)
    {
      this.file = file;
    }
    
    public string sFileName
    {
      get
      {
        return this.file.FileName;
      }
    }
    
    public int cbContentLength
    {
      get
      {
        return this.file.ContentLength;
      }
    }
    
    public string sContentType
    {
      get
      {
        return this.file.ContentType;
      }
    }
    
    /// <summary>
    /// Each read allocates a new array sized to ContentLength and reads from the start of the input
    /// stream.
    /// </summary>
    public byte[] rgbData
    {
      get
      {
        byte[] rgbData = null;
        byte[] Return = null;
        rgbData = new byte[this.file.ContentLength - 1 + 1];
        // Rewinding is done only on seekable streams; otherwise the read starts wherever an
        // earlier read left the stream.
        if (this.file.InputStream.CanSeek)
          this.file.InputStream.Position = 0;
        int cbRead = 0;
        while (cbRead < rgbData.Length)
        {
          int cb = this.file.InputStream.Read(rgbData, cbRead, rgbData.Length - cbRead);
          // A stream that ends before ContentLength bytes stops the loop, and the bytes not filled
          // are left as zero.
          if (cb <= 0)
            break;
          cbRead += cb;
        }
        Return = rgbData;
        return Return;
      }
    }
  }
}

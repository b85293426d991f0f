/*
 * Shares a chat picture and fetches pictures for display, with a local cache under the persistent
 * data folder, keyed by the MD5 of the image bytes. UploadPic reads a file, hashes it and asks the
 * server whether that name is already there. If it is, a world-channel picture message carrying
 * the name is sent at once; if not, a thumbnail is made and SendPicForWWW saves each copy to the
 * cache, posts it and sends the message once the thumbnail upload succeeds. CheckAndDownloadPic
 * serves a cached copy, or downloads one through a coroutine. Coroutines run on the Main instance,
 * and IsPicPathInFolder checks every cache path before it is used.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// 聊天界面图片上传管理
/// </summary>
public class ChatPicture{
	/// <summary>
	/// Upper bound for both sides of the thumbnail, and the placeholder size of the texture before
	/// LoadImage resizes it to the decoded image.
	/// </summary>
	private const int ThumbSize = 128;
	
    private static ChatPicture instance;

    private string upLoadDiskUrl = "http://netvoice.example/empire/sendfile.php";
    private string downLoadDiskUrl = "http://netvoice.example/empire/uploads/";

    /// <summary>
    /// Cache root; each picture kind ("thumb", "hd") gets its own subfolder, holding files named
    /// name.ext.
    /// </summary>
    private string PicChatDataPath = Application.persistentDataPath + "/picture/";

    public ChatPicture()
    {
    }

    /// <summary>
    /// Creates the shared instance on first access.
    /// </summary>
    public static ChatPicture Ins
    {
        get
        {
            if (instance == null)
            {
                instance = new ChatPicture();
            }
            return instance;
        }
    }

    /// <summary>
    /// 上传图片
    /// </summary>
    public void UploadPic(string openfilename)
    {
		
        FileStream files = new FileStream(openfilename, FileMode.Open, FileAccess.Read);
        files.Seek(0, SeekOrigin.Begin);
        byte[] buffer = new byte[files.Length];
        files.Read(buffer, 0, (int)files.Length);
        files.Close();
        files.Dispose();
        files = null;

        MD5 md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(buffer);
        StringBuilder builder = new StringBuilder();
        // Each hash byte becomes two lowercase hex digits, so the 16-byte MD5 gives a 32-character
        // name. Identical images therefore get the same name, which lets the server check below
        // skip a repeat upload.
        for (int i = 0; i < hashBytes.Length; i++)
        {
            builder.Append(hashBytes[i].ToString("x2"));
        }
        string outfilename = builder.ToString();
        Debug.LogError("outfilename:" + outfilename + ",byteLen:" + buffer.Length);

        //先進行判斷服務器是否已經存在了下載文件
        Main.GetInstance().GetServer().GetResourceOnServer((bool hasFile) => {
            Debug.LogError("hasFile>>>" + hasFile);
            if (hasFile)
            {
                ChatManager.SendChatMessage(ChatManager.Channel_Id.WORLD, ChatManager.Message_Type.NONE, outfilename, ChatManager.Content_Type.PIC, 0);
            }
            else
            {
                Texture2D source = new Texture2D(ThumbSize, ThumbSize);
                // If the bytes cannot be decoded as an image, nothing is uploaded and no message
                // is sent.
                if (source.LoadImage(buffer))
                {
                    byte[] outBytes = null;
                    // When a thumbnail was made, it goes up as "thumb" and the original bytes as
                    // "hd". Otherwise the image already fits in ThumbSize, so the original bytes
                    // go up as "thumb" only.
                    if(ScaleTexture(source,ref outBytes)){
                        Main.GetInstance().StartCoroutine(SendPicForWWW(outfilename,"thumb",outBytes));
                        Main.GetInstance().StartCoroutine(SendPicForWWW(outfilename,"hd", buffer));
                    }else{
                        Main.GetInstance().StartCoroutine(SendPicForWWW(outfilename,"thumb",buffer));
                    }
                    
                }
            }
        }, 2, outfilename);
    }

	/// <summary>
	/// 缩放纹理
	/// </summary>
	/// <returns>是否需要缩放</returns>
	/// <param name="source">原始纹理</param>
	/// <param name="outBytes">缩放后纹理字节</param>
	private bool ScaleTexture(Texture2D source,ref byte[] outBytes)
	{
		int width = source.width;
		int height = source.height;

		
		int newWidth = ThumbSize;
		int newHeight = ThumbSize;

		// 计算缩放率
		float widthScale = (float)newWidth / (float)width;
		float HeightScale = (float)newHeight / (float)height;
		// The smaller ratio keeps the aspect ratio: 512x256 gives min(0.25, 0.5) = 0.25, so the
		// thumbnail is 128x64. A 100x50 image gives 1.28 and is left as is; a 128x128 image gives
		// exactly 1 and is still resampled.
		float scale = Mathf.Min(widthScale, HeightScale);
		if (scale > 1) {
			scale = 1;	// 不允许放大
			// 使用原始尺寸
			newWidth = width;
			newHeight = height;
			
			return false;
		} else {
			// 使用计算尺寸
			newWidth = (int)(width * scale);
			newHeight = (int)(height * scale);
		}
		Texture2D newTexture = new Texture2D(newWidth, newHeight, source.format, false);
		Color[] pixels = newTexture.GetPixels(0);
		// Reduces to 1/newWidth, so target column x samples the source at normalized u =
		// x/newWidth.
		float stepWidth = (1f / width) * ((float)width / (float)newWidth);
		float stepHeight = (1f / height) * ((float)height / (float)newHeight);

		// Pixels are row-major: j % newWidth is the column and the integer division j / newWidth
		// is the row.
		for (int j = 0; j < pixels.Length; ++j)
		{
			pixels[j] = source.GetPixelBilinear(
				stepWidth * ((float)j % (float)newWidth),
				stepHeight * Mathf.Floor((float)(j / newWidth)));
		}
		newTexture.SetPixels(pixels, 0);
		newTexture.Apply();
		// Whatever the source format, the thumbnail is stored as JPG bytes.
		outBytes = newTexture.EncodeToJPG();
		return true;
	}

    /// <summary>
    /// 保存图片
    /// </summary>
    public bool SavePic(string _fileName,string ext, byte[] _buffer)
    {
		Debug.LogError("SavePic>>>" + _fileName);
		// Returns false for a path outside the cache, a null buffer or a failed write. Returns
		// true if the file already exists, without overwriting it.
		if (!IsPicPathInFolder(_fileName, ext))
		{
			return false;
		}
		if (!Directory.Exists(PicChatDataPath+ext))//如果不存在就创建file文件夹
		{
            Directory.CreateDirectory(PicChatDataPath+ext);
		}
        
		string dataPath = PicChatDataPath + ext + "/" +_fileName + "."+ext;
            if (File.Exists(dataPath))
            {
                return true;
            }
            if (_buffer == null)
                return false;
            try
            {
                FileStream files = new FileStream(dataPath, FileMode.Create);
                files.Write(_buffer, 0, _buffer.Length);
                files.Close();

            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
                 return false;
            }

        return true;
    }

    /// <summary>
    /// 使用wwww上传文件
    /// </summary>
    IEnumerator SendPicForWWW(string _fileName,string ext, byte[] _buffer)
    {
        // The upload goes ahead only after the bytes are cached locally (or were already cached).
        if (SavePic(_fileName,ext,_buffer))
        {
            WWWForm _form = new WWWForm();
            // The server receives the file under the form field "file", named name.ext.
            _form.AddBinaryData("file", _buffer, _fileName+"."+ext);
            string url = upLoadDiskUrl;
            WWW _www = new WWW(url, _form);
            yield return _www;
            if (_www.error != null)
            {
                Debug.LogError("上传图片出错了:" + _www.error.ToString());
            }
            else
            {
                Debug.LogError("上传图片成功");
                // Only a successful thumbnail upload sends the chat message; an hd upload
                // finishing sends nothing.
                if(ext == "thumb"){
                    ChatManager.SendChatMessage(ChatManager.Channel_Id.WORLD, ChatManager.Message_Type.NONE, _fileName, ChatManager.Content_Type.PIC, 0);
                }
            }
        }
    }

    /// <summary>
    /// 读取本地缓存的图片，不存在时从服务器下载
    /// </summary>
    /// <param name="_fileName">文件名</param>
    /// <param name="ext">图片类型</param>
    /// <param name="_callBackAction">获取到图片字节后的回调</param>
    public void CheckAndDownloadPic(string _fileName,string ext, Action<byte[]> _callBackAction)
    {
        // A rejected name reports null at once, before any folder is created.
        if (!IsPicPathInFolder(_fileName, ext))
        {
            Debug.LogError("图片文件名无效:" + _fileName);
            _callBackAction(null);
            return;
        }
        if (!Directory.Exists(PicChatDataPath + ext))//如果不存在就创建file文件夹
        {
            Directory.CreateDirectory(PicChatDataPath + ext);
        }

		string dataPath = PicChatDataPath + ext + "/" + _fileName + "."+ext;
        // A cache hit runs the callback synchronously; a miss runs it later, from the download
        // coroutine.
        if (File.Exists(dataPath))
        {
            FileStream myFile = new FileStream(dataPath, FileMode.Open);
            byte[] buffer = new byte[myFile.Length];
            myFile.Read(buffer, 0, buffer.Length);
            myFile.Close();
            myFile = null;
            _callBackAction(buffer);
        }
        else
        {
            DownloadPic(_fileName, ext, _callBackAction);
        }
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="filename">下载文件名</param>
    /// <param name="ext">图片类型</param>
    /// <param name="_callBackAction">下载完成后的回调</param>
    public void DownloadPic(string filename,string ext,Action<byte[]> _callBackAction)
    {
        Main.GetInstance().StartCoroutine(DownLoadPicForWww(filename,ext,_callBackAction));
    }



    IEnumerator DownLoadPicForWww(string filename,string ext,Action<byte[]> _callBackAction)
    {
        // The remote path follows the local layout: ext/name.ext under the download base.
        WWW _www = new WWW(downLoadDiskUrl + ext+"/" + filename + "."+ext);
        yield return _www;
        if (_www.error != null)
        {
            Debug.LogError("下载文件 "+filename+ " 出错了:" + _www.error.ToString());
            _callBackAction(null);
            yield break;
        }
        _callBackAction(_www.bytes);
    }

    /// <summary>
    /// 检查图片路径是否位于本地图片缓存目录内
    /// </summary>
    private bool IsPicPathInFolder(string _fileName, string ext)
    {
        try
        {
            // The folder must lie strictly inside the root and the file strictly inside the
            // folder. With ext "thumb" and name "../hd/x", the full path resolves to
            // picture/hd/x.thumb, which is outside picture/thumb/, so it is rejected. An empty ext
            // makes the folder equal the root and fails the length check. Malformed paths throw
            // and return false.
            string root = Path.GetFullPath(PicChatDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string folder = Path.GetFullPath(PicChatDataPath + ext).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(PicChatDataPath + ext + "/" + _fileName + "." + ext);
            return folder.StartsWith(root, StringComparison.Ordinal)
                && folder.Length > root.Length
                && fullPath.StartsWith(folder, StringComparison.Ordinal)
                && fullPath.Length > folder.Length;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 检查服务器是否有指定文件
    /// </summary>
    private bool HasResOnServer(byte type, string filename)
    {
        return false;
    }

}

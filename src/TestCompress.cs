/*
 * Holds editor test actions for the compression helpers on Util, each run from the component's
 * context menu. One action compresses a file with LZMA. Two actions zip a folder and unzip it,
 * both under a fixed test directory named by nameFull. The XML action loads a StreamingAssets file
 * through a coroutine, GZIP-compresses its bytes and writes the result out.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TestCompress : MonoBehaviour {
  public AssetQuality quality = AssetQuality.HD;
  public string nameFull = "china_jungle_sc_highland01";
  public string filePath;
  public string fileOutPaht;

  /// <summary>
  /// ContextMenu makes this method runnable from the component's menu in the Unity inspector.
  /// </summary>
  [ContextMenu("TestLZMA")]
  public void CompressLZMA() {
    Util.CompressFileLZMA(filePath, fileOutPaht);
  }

  [ContextMenu("压缩")]
  public void CompressFolder() {
    string folder = @"F:\Test\" + nameFull + @"\";
    string outPath = @"F:\Test\" + nameFull + @".zip";
    Util.ZipFile(folder, outPath);
    Debug.LogError("压缩完成");
  }

  [ContextMenu("解压")]
  public void DecompressFolder() {
    string filePath = @"F:\Test\" + nameFull + @".zip";
    string destPath = @"f:\Test\" + nameFull;

    // The string returned by unZipFile is appended to the completion message that is logged.
    string failed = Util.unZipFile(filePath, destPath, null);

    Debug.LogError("解压完成" + failed);
  }

  [ContextMenu("制作XML")]
  public void XMLMake() {
    StartCoroutine(xmlMakeIt());
  }

  /// <summary>
  /// The coroutine waits for the WWW load to finish before it reads the error or the bytes.
  /// </summary>
  IEnumerator xmlMakeIt() {
    string filePath = "file://" + Application.streamingAssetsPath + "/350_350.xml";
    WWW w = new WWW(filePath);
    yield return w;

    if (w.error == null) {
      byte[] bytes = Util.CompressGZIP(w.bytes);
      File.WriteAllBytes(@"F:\Test\350_350.xml.gz", bytes);
    }
    else {
      Debug.LogError(w.error);
    }

    // This line is logged whether or not the load succeeded.
    Debug.LogError("Over");
  }
}

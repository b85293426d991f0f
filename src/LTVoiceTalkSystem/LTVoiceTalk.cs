/*
 * Records microphone audio at 8000 Hz mono for up to maxAudioLength seconds, encodes it with
 * narrowband Speex, and saves it under the persistent data path in a file named by the MD5 hex of
 * the encoded bytes. Init must run first: it builds the GameObject with the record and play
 * AudioSources, takes the frame size from the encoder and checks for a microphone. startRecord and
 * stopRecord bracket a capture. stopRecord works out how many samples to keep, then saveFile
 * encodes, hashes and writes them and returns the file name. playRecord loads such a file, decodes
 * it to floats and plays it, or replays the current clip when its name matches.
 */
using UnityEngine;
using NSpeex;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace LTVoiceTalkSystem
{
    public class LTVoiceTalk
    {
        #region 变量定义
        /// <summary>
        /// The record clip, Microphone.Start, the decode buffer and the playback clip all use this
        /// rate, so they stay in step.
        /// </summary>
        public const int SamplingRate = 8000;

        private AudioSource audioSource_record;
        private AudioSource audioSource_play;
        private bool isRecording = false;
        /// <summary>
        /// Number of samples stopRecord decides to keep; saveFile reads exactly this many from the
        /// start of the clip.
        /// </summary>
        private int samplesPos = 0;

        private bool hasMicro = false;

        /// <summary>
        /// Byte count the encoder returned on the last save.
        /// </summary>
        private int spxSize;

        private readonly SpeexDecoder decoder = new SpeexDecoder(BandMode.Narrow, true);
        private readonly SpeexEncoder encoder = new SpeexEncoder(BandMode.Narrow);

        private static LTVoiceTalk instance = null;

        /// <summary>
        /// Longest recording in seconds; it stays 10 until Init replaces it.
        /// </summary>
        private int maxAudioLength = 10;
        /// <summary>
        /// Starts at 160 and is replaced by the encoder's frame size in Init; stopRecord rounds the
        /// kept length to a multiple of it.
        /// </summary>
        private int frameSize = 160;
        
        #endregion

        #region 存储路径
        /// <summary>
        /// Built once when the class loads and shared by SaveVoice and Load.
        /// </summary>
        private static string VoiceChatDataPath = Application.persistentDataPath + "/voice";
        #endregion



        #region 模式声明-单例模式访问器

        /// <summary>
        /// Creates the single instance on first access; Init still has to be called on it before
        /// recording or playing.
        /// </summary>
        public static LTVoiceTalk Ins
        {
            get
            {
                if (instance == null)
                {
                    instance = new LTVoiceTalk();
                }

                return instance;
            }
        }

        #endregion



        #region 属性

        public int MAX_AUDIO_LENGTH
        {
            get { return maxAudioLength; }
        }

        public bool HasMicroPhone
        {
            get { return hasMicro; }
        }

        #endregion



        #region 公共方法

        /// <summary>
        /// 初始化器
        /// </summary>
        /// <param name="maxLength">最大录音时长（秒）</param>
        public void Init(int maxLength)
        {
            maxAudioLength = maxLength;

            //Init
            GameObject gObject = new GameObject("LTVoiceTalkSystem");

            audioSource_record = gObject.AddComponent<AudioSource>();
            audioSource_record.playOnAwake = false;
            // Placeholder clip of SamplingRate * maxAudioLength samples, for example 8000 * 10 =
            // 80000; startRecord swaps in the clip returned by Microphone.Start.
            audioSource_record.clip = AudioClip.Create("recordClip", SamplingRate * maxAudioLength, 1, SamplingRate, false, false);
            //分批发送字节长度
            frameSize = encoder.FrameSize;
            // Checked once here; both record methods return early when no device was found.
            hasMicro = Microphone.devices.Length > 0;

            audioSource_play = gObject.AddComponent<AudioSource>();
            audioSource_play.playOnAwake = false;
            audioSource_play.clip = null;

            Debug.LogError("Microphone>>>>" + Microphone.devices.Length);
        }

        /// <summary>
        /// 开始录音
        /// </summary>
        public void startRecord() 
        {
            //如果没有麦克风，直接返回
            if (!hasMicro)
                return;

            // A second start while capturing is ignored, so the running clip is not restarted.
            if (isRecording)
                return;
            Debug.LogError("startrecord!!!!");
            //结束录制
            Microphone.End("LTMicrophone");
            // Ends any earlier capture on the device name and silences the record source before
            // starting again.
            audioSource_record.Stop();
            audioSource_record.loop = false;
            audioSource_record.mute = true;

            // Set before starting so that stopRecord accepts this capture.
            isRecording = true;

            //开始录制
            audioSource_record.clip = Microphone.Start("LTMicrophone", false, maxAudioLength, SamplingRate);
        }

        /// <summary>
        /// 停止录音
        /// </summary>
        public string stopRecord() 
        {
            //如果没有麦克风，直接返回
            if (!hasMicro)
                return null;

            Debug.LogError("stopRecord>>>" + isRecording);
            if (!isRecording)
                return null;

            // The position has to be read before Microphone.End. While still capturing, it is
            // rounded up to the next whole frame. For example, position 1000 with frameSize 160
            // gives 160 * (6 + 1) = 1120, and an exact 960 also moves up to 1120. Once the
            // non-looping clip has filled, the whole clip length is kept instead.
            samplesPos = Microphone.GetPosition("LTMicrophone");
            if (Microphone.IsRecording("LTMicrophone"))
                samplesPos = frameSize * (samplesPos / frameSize + 1);
            else
                samplesPos = audioSource_record.clip.samples;

            Microphone.End("LTMicrophone");
            audioSource_record.Stop();

            isRecording = false;


            string filename = saveFile();

            return filename;
        }

        private string saveFile()
        {
            Debug.LogError("saveFile>>>");

            float[] samplesData = new float[samplesPos];
            audioSource_record.clip.GetData(samplesData, 0);
            //convert to int
            short[] intData = new short[samplesPos];

            for (int i = 0; i < samplesPos; i++)
            {
                // Scales samples in -1..1 to the 16-bit range, so 0.5 becomes 16383.
                intData[i] = (short)(samplesData[i] * 32767);
            }

            // The output buffer holds two bytes per sample, the size of the raw 16-bit data.
            byte[] encodedData = new byte[samplesPos * 2];
            //Encoding
            spxSize = encoder.Encode(intData, 0, intData.Length, encodedData, 0, encodedData.Length);
            //得到保存内容
            byte[] speexData = new byte[spxSize];
            // Copy the data
            System.Array.Copy(encodedData, speexData, spxSize);

            //生成md5
            MD5 md5 = new MD5CryptoServiceProvider();
            // The name is 32 lowercase hex characters plus ".voice", so identical encoded data
            // always maps to the same file and overwrites it.
            byte[] b1 = md5.ComputeHash(speexData);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < b1.Length; i++)
            {
                sb.Append(b1[i].ToString("x2"));
            }

            string filename = sb.ToString() + ".voice";

            // Returns null when SaveVoice reports a failure.
            if (SaveVoice(speexData, filename))
                return filename;

            return null;
        }

        /// <summary>
        /// 播放录音
        /// </summary>
        /// filename
        public void playRecord(string filename)
        {

            Debug.LogError("playRecord>>>" + filename);
            // playRecord names each clip it builds after its file, so a matching name means this
            // file is already decoded and only needs restarting.
            if (audioSource_play.clip != null && audioSource_play.clip.name == filename)
            {
                audioSource_play.Stop();
                audioSource_play.Play();
                Debug.LogError("直接播>>>" + filename);
                return;
            }

            byte[] wavefileByte = Load(filename);
            if (wavefileByte == null)
            {
                Debug.LogError("没有找到录音!");
                return;
            }

            //解码
            short[] decodedData = new short[SamplingRate * maxAudioLength];
            // decsize is the number of samples decoded; only those are turned into the new clip.
            int decsize = decoder.Decode(wavefileByte, 0, wavefileByte.Length, decodedData, 0, false);

            short[] dealDat = new short[decsize];
            System.Array.Copy(decodedData, dealDat, decsize);

            float[] samplesData1 = new float[decsize];
            for (int i = 0; i < samplesData1.Length; i++)
            {
                // Reverses the scaling applied in saveFile.
                samplesData1[i] = dealDat[i] / 32767.0f;
            }

            // Stops the old clip before it is replaced.
            if(audioSource_play.clip != null)
                audioSource_play.Stop();
            audioSource_play.clip = null;

            //create wav
            audioSource_play.clip = AudioClip.Create(filename, samplesData1.Length, 1, SamplingRate, false, false);
            audioSource_play.clip.SetData(samplesData1, 0);
            audioSource_play.Play();

            Debug.LogError("audiosource play>>>>" + audioSource_play.clip.name);
        }


        /// <summary>
        /// 存储录音
        /// </summary>
        /// filename
        public bool SaveVoice(byte[] bytes, string filename)
        {
            Debug.LogError("Save>>>" + filename);
            // The directory is created before the null check, so it can exist even when nothing is
            // saved.
            if (!Directory.Exists(VoiceChatDataPath))
            {
                Directory.CreateDirectory(VoiceChatDataPath);
            }
            string fileName = VoiceChatDataPath + "/" + filename;

            // Null data reports failure without writing a file.
            if (bytes == null)
            {
                return false;
            }

            try
            {
                // FileMode.Create overwrites any existing file with the same name.
                FileStream fileStream = new FileStream(fileName, FileMode.Create);

                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Close();
            }
            catch(System.Exception e)
            {
                // Any exception is logged and reported as false.
                Debug.LogError(e.Message);
                return false;
            }

            return true;
        }
        #endregion



        #region 私有方法

        /// <summary>
        /// Returns the whole file read with a single Read call, or null when the file does not
        /// exist.
        /// </summary>
        private byte[] Load(string fileName)
        {
            string filePath = VoiceChatDataPath + "/" + fileName;
            if (File.Exists(filePath))
            {
                // 创建文件读取流
                FileStream fileStream = new FileStream(filePath, FileMode.Open);
                // 创建文件长度缓冲区
                long length = fileStream.Length;
                byte[] bytes = new byte[length];
                //读取文件
                fileStream.Read(bytes, 0, bytes.Length);
                //释放文件读取流
                fileStream.Close();

                return bytes;
            }
            return null;
        }
        #endregion
    }
}

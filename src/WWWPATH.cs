/*
 * Works out where asset bundles are read from and saved to, and provides static string encryption
 * helpers. Awake keeps a single instance, marks it to survive scene loads and calls
 * SetPlatformPath. SetPlatformPath forces the Android target, takes that platform's folder from
 * DeviceLocalPath, and builds PATH_FTP, PATH_STREAM and PATH_SAVE from wwwMODE, url_ftp,
 * url_emulation and Unity's data paths. These path fields hold current values only after Awake has
 * run. Encrypt and Decrypt share one AES setup, so text encrypted with a key decrypts only with
 * that same key.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Awake and Start also run in the editor, so the paths are rebuilt outside play mode as well.
/// </summary>
[ExecuteInEditMode]
public class WWWPATH : MonoBehaviour
{
    public string ProductName = string.Empty;

    public WWWPATH.EnumBuildDevice RuntimeBuildDevice;

    public string XMLSecurityKey = "12345678901234567890123456789012";

    public enum WWW_MODE
    {
        FTP_OFF = 0,
        FTP_ON,
        FTP_Emulation,
        RES,
    }
	
    public WWW_MODE wwwMODE = WWW_MODE.FTP_OFF;

	//캐시를 사용하고 싶을경우
	public bool CACHE = false;
    //내 컴퓨터상에 ip로 에뮬레이션 가능하도록 한다
    public string url_ftp = string.Empty;
	public string url_emulation = string.Empty;

	//파일 저장소
	public string ROOT_FTP = string.Empty; //public local path
    public string PATH_FTP = string.Empty;
	
	public string ROOT_STREAM = string.Empty;
	public string PATH_STREAM = string.Empty;
	public string PATH_SAVE = string.Empty;

    /// <summary>
    /// Indexed by EnumBuildDevice value, so the entries must stay in the enum's order; entry 0 is
    /// the fallback for unsupported values.
    /// </summary>
    public static string[] DeviceLocalPath =
    {
        "not support platform",
        "assetbundles_standalonewindows/",
        "assetbundles_webplayer/",
        "assetbundles_android/",
        "assetbundles_iphone/"
    };

    public enum EnumBuildDevice
    {
        DEVICE_NONE = 0,
        DEVICE_STANDALONE_WIN,
        DEVICE_WEBPLAYER,
        DEVICE_ANDROID,
        DEVICE_IPHONE
    }

    /// <summary>
    /// Example: DEVICE_ANDROID (3) returns "assetbundles_android/"; DEVICE_NONE or any value past
    /// the end of the table logs an error and returns entry 0.
    /// </summary>
    public string GetDeviceLocalPath(EnumBuildDevice select)
    {
        int select_index = (int)select;
        if (select_index <= (int)EnumBuildDevice.DEVICE_NONE ||
            select_index >= DeviceLocalPath.Length)
        {
            Debug.LogError("Out of Bound GetPlatforminfo:" + select_index);
            return DeviceLocalPath[(int)EnumBuildDevice.DEVICE_NONE];
        }
        return DeviceLocalPath[select_index];
    }

    //Singleton
    private static WWWPATH s_instance = null;

    public static WWWPATH Instance
    {
		get { return s_instance; }
	}
	
	void Awake()
	{
        // A second copy destroys its own GameObject, so the first instance stays in place.
        if (s_instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

		s_instance = (WWWPATH)FindObjectOfType(typeof(WWWPATH));
        if (s_instance == null)
        {
            Debug.LogError("an instance of is need in the scene, but ther is none.");
        }

		DontDestroyOnLoad(s_instance.gameObject);
		
		SetPlatformPath();
	}

    public static string ConvertSystemPath(string path)
    {
        string sServerAddress = "file://";

        int index = path.IndexOf(sServerAddress);
        if (index >= 0)
        {
            path = path.Remove(index, sServerAddress.Length);
        }
        return path;
    }

    /// <summary>
    /// Always sets Android, whatever Application.platform is, so every path built afterwards uses
    /// the Android bundle folder.
    /// </summary>
    public void SetTargetPlatform()
    {
        RuntimeBuildDevice = EnumBuildDevice.DEVICE_ANDROID;
    }

    public void SetPlatformPath()
    {
        SetTargetPlatform();
        
        string DevicePath = GetDeviceLocalPath(RuntimeBuildDevice);
        if(string.IsNullOrEmpty(DevicePath))
        {
            Debug.LogError("Do Not Support Platform:"+Application.platform);
        }

        ROOT_STREAM = "file://" + Application.streamingAssetsPath + "/";
        ROOT_FTP = "file://" + url_emulation + "/";

        // ROOT_STREAM and ROOT_FTP end up as plain paths with a trailing slash, e.g. url_emulation
        // "C:/res" gives ROOT_FTP "C:/res/".
        ROOT_STREAM = Application.streamingAssetsPath + "/";
        ROOT_FTP = url_emulation + "/";

        // In FTP_ON mode url_ftp is used as is, with no slash appended, so any trailing slash
        // before DevicePath must already be part of url_ftp.
        if(wwwMODE == WWW_MODE.FTP_ON)
            ROOT_FTP = url_ftp;

        PATH_FTP = ROOT_FTP + DevicePath;
        PATH_STREAM = ROOT_STREAM + DevicePath;
        PATH_SAVE = "file://" + Application.persistentDataPath + "/";
    }

    void OnApplicationQuit()
    {
        // Clears the static reference so Instance returns null during shutdown.
        s_instance = null;
    }

    void Start()
	{
		ShowDebugInfo();
	}
	
	private void ShowDebugInfo()
	{
        // Logs the text of a BuildVersion text asset from Resources when one exists; otherwise
        // nothing is logged.
        TextAsset version = Resources.Load("BuildVersion", typeof(TextAsset)) as TextAsset;
        
        if(version != null)
		    Debug.LogWarning("[GoFrameWork] Version:"+version.text);
	}

    /// <summary>
    /// The key's UTF-8 bytes become the AES key, so it must encode to 16, 24 or 32 bytes or setting
    /// Key throws; the result is the Base64 of the ECB, PKCS7-padded ciphertext. A null or empty
    /// key logs an error and returns null.
    /// </summary>
    public static string Encrypt(string toEncrypt, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("[GoFrameWorkd] Encrypt : Not Define SecurityKey");
            return null;
        }

        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        var rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        var cTransform = rDel.CreateEncryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0,
            toEncryptArray.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// Reverses Encrypt using the same settings. A wrong key usually fails on padding, which is
    /// caught, logged and returned as an empty string. Malformed Base64 throws from
    /// FromBase64String, which sits outside the try.
    /// </summary>
    public static string Decrypt(string toDecrypt, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("[GoFrameWorkd] Encrypt : Not Define SecurityKey");
            return null;
        }

        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = System.Convert.FromBase64String(toDecrypt);

        var rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        try
        {
            var cTransform = rDel.CreateDecryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0,
                toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }
        catch(System.Exception e)
        {
            Debug.LogError("[ERROR]Decrypt Failed Check for Security Key:" + e.Message);
            return string.Empty;
        }
    }
}

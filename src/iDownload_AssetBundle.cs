/*
 * Downloads one asset bundle in a coroutine through iDownloadMaster.WWWLoad, first naming this
 * file in iDownloadMaster.CurDownloadFileName. When the download ends, it sets the state to
 * complete or failed and calls OnCompleteDownload with the stored callback object. download starts
 * the work. GetStreamData then reads assets from the loaded bundle, and DestroyObject unloads the
 * bundle and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// One asset-bundle download, made and tracked by iDownloadMaster.
/// </summary>
public class iDownload_AssetBundle : MonoBehaviour
{
	public enum STATE
	{
		READY,
		DOWNLOADING,
		DOWNLOAD_COMPLETE,
		DOWNLOAD_FAILED,
		DESTROYING,
		DESTROY_COMPLETE,
	}

	public delegate void CALLBACK(iDownload_AssetBundle iDown, object callback);

	public STATE m_eStateDownload = STATE.READY;
	public CALLBACK OnCompleteDownload = null;
	public object callback = null;
	public bool UsingPacking = false;
	public bool ActiveProgress = false;
	public string RootSceneName = string.Empty;
	// The download fills 0 to 0.5; iScene fills the rest while its level loads.
	public float PROGRESS = 0f;

	private string fileName = string.Empty;
	private AssetBundle assetBundle = null;
	private bool bBreak = false;

	public static string EscapePath(string path, string key)
	{
		// The key is appended with no separator, then backslashes become forward slashes:
		// "data\\bundles\\" with "a.unity3d" gives "data/bundles/a.unity3d".
		return (path + key).Replace('\\', '/');
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void download(string path, string filename, bool bCache)
	{
		fileName = filename;
		// The state is set before the coroutine starts, so IsDownloading is already true when this
		// call returns.
		m_eStateDownload = STATE.DOWNLOADING;
		StartCoroutine(_download(EscapePath(path, filename), bCache));
	}

	IEnumerator _download(string path, bool bCache)
	{
		iDownloadMaster.CurDownloadFileName = fileName;
		WWW www = iDownloadMaster.Instance.WWWLoad(path, fileName, bCache);
		// If WWWLoad gives null, the wait is skipped and the state becomes DOWNLOAD_FAILED unless
		// a bundle is already held.
		if(www != null)
		{
			while(!www.isDone)
			{
				PROGRESS = www.progress * 0.5f;
				yield return null;
			}

			if(www.error == null)
			{
				assetBundle = www.assetBundle;
			}
			else
			{
				Debug.LogError("[GoFrameWork] Failed Download:" + www.error);
			}
			www.Dispose();
		}

		PROGRESS = 0.5f;
		m_eStateDownload = assetBundle != null ? STATE.DOWNLOAD_COMPLETE : STATE.DOWNLOAD_FAILED;
		if(OnCompleteDownload != null)
		{
			OnCompleteDownload(this, callback);
		}
	}

	/// <summary>
	/// Held as downloading between Break and UnBreak, while its level loads.
	/// </summary>
	public bool IsDownloading()
	{
		return m_eStateDownload == STATE.READY || m_eStateDownload == STATE.DOWNLOADING || bBreak;
	}

	public void Break()
	{
		bBreak = true;
	}

	public void UnBreak()
	{
		bBreak = false;
	}

	/// <summary>
	/// The bundle's asset named by the file part: "char01/body" gives "body".
	/// </summary>
	public T GetStreamData<T>(string filename) where T : class
	{
		if(assetBundle == null)
		{
			return null;
		}
		return assetBundle.Load(Path.GetFileName(filename), typeof(T)) as T;
	}

	public IEnumerator DestroyObject()
	{
		m_eStateDownload = STATE.DESTROYING;
		if(assetBundle != null)
		{
			// Unload(false) frees the bundle but keeps assets already loaded from it, so objects
			// taken through GetStreamData stay usable.
			assetBundle.Unload(false);
			assetBundle = null;
		}
		yield return null;

		m_eStateDownload = STATE.DESTROY_COMPLETE;
		Destroy(gameObject);
	}
}

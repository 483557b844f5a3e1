using UnityEngine;

/// <summary>
/// Base of every XML table: where its file is read from and how far its load has gone.
/// </summary>
public abstract class XML_Hader : MonoBehaviour
{
	public enum PATH_TYPE
	{
		DOWNLOAD,
		STREAMING,
		SAVE,
	}

	public enum DWONLOAD_STATE
	{
		READY,
		START,
		PAUSE,
		COMPLETE,
		FAILED,
		ERROR,
	}

	public PATH_TYPE path_type = PATH_TYPE.DOWNLOAD;
	public DWONLOAD_STATE DownloadState = DWONLOAD_STATE.READY;
	public bool IsPauseDownloadState = false;
	public bool UsingSecurity = false;
	// iDownloadMaster adds its version table at run time and expects it loaded with the others.
	public bool UsingPredownload = true;

	public abstract void LoadTable();
	public abstract void LoadTable(bool bCashing);
	public abstract void OnButtonCreateXML();
}

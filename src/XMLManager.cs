using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Globalization;


/// <summary>
/// Table은 기본적으로 string ID가 인덱스 번호이다.
/// 외국의 경우 원본 서버에서 캐싱된 원본 버전과 비교해
/// 가장 최신의 것으로 설정해 주어야 한다.
/// [단점] XMLTable A,B,C 만일 A,B,C가 이어지는 경우라고 해도
/// 다운로드 받는 사이에 A가 다운로드가 되는 사이에 C가 다운로드되어 저장될 수 있음!
/// </summary>
public class XMLTable<TYPE,T> : XML_Hader where T:new()
{
	private WWWPATH wwwPath = null;
	public	string 		DebugText = string.Empty;
	
	/// <summary>
	/// string = 테이블의 인덱싱 번호로 목록의 유니크한 키. 
	/// 단, 속도를 최적화 시키기 위해 Dictionary로 만들었으나 보고 찾을 수 없기에 FindAllKey로 검색해 한꺼번에 List로 가져올 수 있음
	/// </summary>
	private	Dictionary<TYPE,T>	m_xmlData;
	private string xpathVersion = "_ROOT/version[@xml]";

	public	XMLTable()
	{
		
	}
	
	/// <summary>
	/// XML Table의 싱글턴 객체를 가변적으로 가져온다.
	/// </summary>
	private static XMLTable<TYPE, T> s_instance;
	public static XMLTable<TYPE, T> Instance
	{
		get
		{
			return s_instance;
		}
	}
	
	private void Awake()
	{
		if (s_instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			s_instance = (XMLTable<TYPE,T>)FindObjectOfType(typeof(XMLTable<TYPE,T>));
		}
	}
	
	private void OnApplicationQuit()
	{
		s_instance = null;
	}

	public Dictionary<TYPE, T> GetTable
	{
		set { m_xmlData = value;}
		get { return m_xmlData; }
	}
    
    void OnDestroy()
	{
		Dispose();
	}
    
    void Dispose()
    {
		if( m_xmlData != null )
		{
			m_xmlData.Clear();
			m_xmlData = null;
		}
        
        DownloadState = DWONLOAD_STATE.READY;
    }
    
	/// <summary>
	/// 테이블의 갯수.
	/// </summary>
    public int GetCount()
    {
		if( m_xmlData == null )
			return 0;
		
        return m_xmlData.Count;
    }
    
	protected IEnumerator CompleteDownload()
	{
		if( DownloadState != DWONLOAD_STATE.START )
		{
			yield break;
		}
		
		DownloadState = DWONLOAD_STATE.PAUSE;
		while( IsPauseDownloadState == true )
		{
			yield return null;
		}
		
		DownloadState = DWONLOAD_STATE.COMPLETE;
	}
    
    /// <summary>
	/// 인스턴스를 생성하고 Hashtable에 설정
	/// 모든 데이터는 _ROOT/instance[rank='0'] 형태다.
	/// 즉 Database의 개념으로 << _ROOT >> 테이블명:<<instance >> 에 rank 칼럼명 = '0'
	/// (ex) <_ROOT version='1.0.2.0' ftp_version='3.5.1'><instance index='0' modeName='mode' IsState='false' /></_ROOT>
    /// </summary>
	private T AddTable( TYPE key, T data )
	{
		if( data == null )
		{
			Debug.LogError( "Failed AddTable" );
			return (default(T));
		}
		
		// Key는 Index이다.
		if( m_xmlData == null )
			m_xmlData = new Dictionary<TYPE, T>();
		if( FindData(key) == null )
		{
			m_xmlData.Add( key, data );
		}
		else
		{
			Debug.LogError( typeof(T).Name + ":Already Define Key :" + key );
			return (default(T));
		}
		return data;
	}
	
	/// <summary>
	/// Member Fields를 가진 동적으로 할당된 instance를 생성
	/// </summary>
	private T NewObject()
	{
		T ret = new T ();
		return ret;
	}
	
	private WWWPATH GetWWWPath()
	{
		if( wwwPath == null )
		{
			GameObject go = GameObject.Find( "GoFrameWork" );
			if( go == null ) {
				Debug.LogError( "Not Find GoFrameWork" );
				return null;
			}
			wwwPath = go.GetComponent<WWWPATH>();
		}
		
		if( wwwPath == null )
			Debug.LogError( "[GoFrameWork XML] Not Find Component:WWWPATH" );
		return wwwPath;
	}
	
    private string GetFileName()
    {
		if( GetWWWPath() == null )
		{
			Debug.LogError( "[GoFrameWork XML] Not Find Component:WWWPATH" );
			return null;
		}
		
		string ftpTables = "table/";
		string fileName = this.name.ToLower() + ".xml";
		if( path_type == PATH_TYPE.DOWNLOAD )
		{
			if( fileName.Contains( "idownloadmaster.xml" ) == true )
				return (GetWWWPath().PATH_FTP + fileName);
			else
				return (GetWWWPath().ROOT_FTP + ftpTables + fileName); 
		}
		else if( path_type == PATH_TYPE.STREAMING )
		{
			if( fileName.Contains( "idownloadmaster.xml" ) == true )
				return (GetWWWPath().PATH_STREAM + fileName);
			else
				return (GetWWWPath().ROOT_STREAM + ftpTables + fileName); 
		}
		else if( path_type == PATH_TYPE.SAVE )
		{
            return (GetWWWPath().PATH_SAVE + fileName); 
		}
		
		Debug.LogError( "Not Define Type:" + path_type );
		return null;
    }
	
	private XmlWriterSettings GetXMLSetting()
	{
		XmlWriterSettings xmlWriterSetting = new XmlWriterSettings();
		xmlWriterSetting.Encoding = new System.Text.UTF8Encoding(false);
		xmlWriterSetting.Indent= true;
		
		return xmlWriterSetting;
    }
	
	/// <summary>
    /// Field 값을 Xml에서 읽어 크기와 맞게 Table에 저장
    /// </summary>
	private bool AutoLoadFieldInfo( XmlAttributeCollection XmlAttr )
	{
		// Reflection이 좋은 이유는 Inspector 창에 나온 것만 XML에 써준다는 것이다.
		if( XmlAttr == null )
		{
			Debug.LogError( "[GoFrameWork XML] Faild Pointer AutoLoadFieldInfo:" + GetFileName() );
			return false;
		}
		
		Type t = typeof(T);
		FieldInfo[] fieldInfo = t.GetFields();
		
		// 멤버 로컬 인스턴스 객체 임시 생성
		T data = new T();
		object key = null;
		if( fieldInfo.Length != XmlAttr.Count )
		{
			Debug.LogError( "[ERROR] Out of Bound AutoLoadFieldInfo, Changed Class Field:" + fieldInfo.Length + "!=" + XmlAttr.Count + ":" + GetFileName() );
			return false;
		}
		
		for( int i=0; i<fieldInfo.Length; ++i )
		{
			Type type = fieldInfo[i].FieldType;
			
			if( type == typeof(string) )
				fieldInfo[i].SetValue( data, XmlAttr[i].InnerText.ToString() );
			else if( type == typeof(int) )
				fieldInfo[i].SetValue( data, int.Parse( XmlAttr[i].InnerText.ToString() ));
			else if( type == typeof(uint) )
				fieldInfo[i].SetValue( data, uint.Parse( XmlAttr[i].InnerText.ToString() ));
			else if( type == typeof(float) )
			    fieldInfo[i].SetValue( data, float.Parse( XmlAttr[i].InnerText.ToString(), CultureInfo.InvariantCulture ));
			else if( type == typeof(byte) )
                fieldInfo[i].SetValue( data, byte.Parse( XmlAttr[i].InnerText.ToString() ));
 			else if( type == typeof(bool))
                fieldInfo[i].SetValue( data, bool.Parse( XmlAttr[i].InnerText.ToString() ));
            else if( type == typeof(short))
                fieldInfo[i].SetValue( data, short.Parse( XmlAttr[i].InnerText.ToString() ));
			else {
				Debug.LogError( "Not Support Type:" + type.ToString() );
				continue;
			}
			
			// Key 저장, 이 Key는 Dictionary List의 Key가 된다.
			if( key == null && i==0 )
				key = fieldInfo[0].GetValue(data);
		}
		
		if( key == null )
		{
			Debug.LogError( "[GoFrameWork XML] Failed LoadTable" );
			return false;
		}
		
		// 인스턴스가 포인터 타입이였다면 힙영역이였기에 아예 위치가 바뀌기에 다시 넣어주어야 한다.
		// 참조가 아닌 멤버가 값타입으로 전달됨으로 실제 변해는 주체를 저장해 주어야 한다. 
		// 따로 멤버 변수로 객체 포인터를 따로 저장하면 안된다. m_data = 0x09... 저장해 주어야 한다.
		AddTable( (TYPE)key, data );
		return true;
    }
	
	/// <summary>
	/// Member Attribute 변수를 자동으로 읽어 XML로 저장한다.	
	/// SetAttribute( 변수명, value );
	/// 객체의 Field 정보를 자동으로 분석해
	/// 속도가 느려도 초기 XML 버전 정보만
	/// </summary>
	protected void AutoSetAttribute( XmlDocument xmlDoc, T data )
	{
		if( data == null || xmlDoc == null )
		{
			Debug.LogError( "[GoFrameWork XML] Faild Pointer AutoSetAttribute:" + GetFileName() );
			return;
		}
		
		Type t = typeof(T);
		FieldInfo[] fieldInfo = t.GetFields();
		XmlNode xNode = null;
		XmlElement newRank = null;

		// 테이블 필드 속성 정보 자동 생성하기
		for( int i=0; i<fieldInfo.Length; ++i )
		{
			string fieldName = fieldInfo[i].Name;
			
			// 루트 아래의 모든 rank를 검색
			if( i==0 ) {
				string xpath = "_ROOT/instance[@" + fieldName + "='" + fieldInfo[i].GetValue(data) + "']";
				xNode = xmlDoc.SelectSingleNode(xpath);
			}
			
			// rank가 존재하면 수정할 수 있다.
			if( xNode != null )
			{
				xNode.Attributes[i].Value = Convert.ToString( fieldInfo[i].GetValue(data), CultureInfo.InvariantCulture );
			}
			else
			{
				if( newRank == null )
					newRank = xmlDoc.CreateElement( "instance" );
				
				object value = fieldInfo[i].GetValue(data);
				if( value == null )
				{
					Debug.LogError( "Not Define Valeu: (ex) string id = ???[" + fieldInfo[i] + "]" );
					continue;
				}
				
				newRank.SetAttribute( fieldName, Convert.ToString( value, CultureInfo.InvariantCulture ) );
			}
        }
		
		if( newRank != null )
			xmlDoc.DocumentElement.AppendChild( newRank );
	}
	
	/// <summary>
	/// XML 파일 갱신
	/// 주의! Clone 데이터가 많으면 많을수록 메모리를 엄청나게 먹는다!
	/// </summary>
	private string WriteXMLFile( string path, XmlDocument xmlDoc )
	{
		if( xmlDoc == null )
		{
			Debug.LogError( "[GoFrameWorkd XML] Faild Point WriteXMLFile.xmlDoc" );
			return null;
		}
		
        string xmlSecurityFile = xmlDoc.InnerXml;
		try
		{
			using (XmlWriter w = XmlWriter.Create(path, GetXMLSetting()))
			{
			    if (w == null)
			    {
			        w.Close();
			        Debug.LogError("[GoFrameWork XML]Failed Pointer w = XmlWriter.Create:" + GetFileName());
			        return string.Empty;
			    }
			
			    if (xmlDoc != null)
			        xmlDoc.Save(w);
			
			    w.Close();
            }
		}
		catch
		{
			Debug.LogError( "[GoFrameWork XML]Failed XmlWriter.Create:" + GetFileName() );
			return null;
		}
		
		// 데이터를 암호화해서 별도로 저장한다.
		// 암호 키는 WWWPATH의 XMLSecurityKey
		if( UsingSecurity == true )
		{
			xmlSecurityFile = WWWPATH.Encrypt( xmlDoc.InnerXml, GetWWWPath().XMLSecurityKey );
			
			try
			{
				System.IO.File.WriteAllText(path + "_xxx", xmlSecurityFile );
			}
			catch
			{
				Debug.LogError( "[GoFrameWork XML] ERROR File.WriteAllText:" + path );
				return string.Empty;
			}
		}
		
		return xmlSecurityFile;
	}
	
	/// <summary>
	/// Xml File 자동 생성
	/// </summary>
	private bool CreateXMLFileFormat( ref XmlDocument xmlDoc, string path )
	{
		bool bEmpty = false;
		string dirPath = Path.GetDirectoryName(path);
        if (!System.IO.Directory.Exists( dirPath ))
		{
            System.IO.Directory.CreateDirectory( dirPath );
		}
		
		// File이 없을 때 Empty
		if( !File.Exists(path) ) {
			bEmpty = true;
		}
		// 암호화 옵션을 선택한 경우 암호화 파일도 존재 여무 확인
		if( UsingSecurity == true && !File.Exists( path + "_xxx") ) {
			bEmpty = true;
		}
		
		// 읽어 들이거나 포맷생성
		if( bEmpty == false )
		{
            try
            {
				xmlDoc = new XmlDocument();
				// In secure mode the encrypted file is the one read, so an edit to the plain copy is not taken.
				if( UsingSecurity == true )
					xmlDoc.LoadXml( WWWPATH.Decrypt( File.ReadAllText( path + "_xxx" ), GetWWWPath().XMLSecurityKey ) );
				else
					xmlDoc.Load( path );
			}
            catch (Exception e)
            {
				xmlDoc = null;
                Debug.LogError("[GoFrameWork XML] CreateXMLFileFormat:" + e.Message);
                return false;
            }
		}
		else
		{
            // 포맷 생성 : 만일 경로가 존재하지 않거나 파일이 없을 때, 포맷을 생성한다.
	        // 메모리에 XML 포맷을 생성한다.
#if !UNITY_FLASH
			MemoryStream memoryStream = new MemoryStream();
            try
            {
		        XmlTextWriter xmlWrite = null;
                try {
                    xmlWrite = new XmlTextWriter(memoryStream, GetXMLSetting().Encoding);
                }
                catch (Exception e)
                {
                    Debug.LogError("[GoFrameWork XML] CreateXMLFileFormat:" + e.Message);
                    return false;
                }

                xmlWrite.Formatting = Formatting.Indented; // 문서의 포맷을 보기좋게 조절합니다.
                xmlWrite.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'"); // XML 선언부를 만듭니다.
                xmlWrite.WriteStartElement("_ROOT"); // _ROOT라는 루트 엘리먼트를 만듭니다.
                xmlWrite.WriteEndElement();
                xmlWrite.Flush();
		        // 동적으로 문서를 생성합니다.
		        try {
		            xmlDoc = new XmlDocument();
                    
			        // 생성한 XML 문서를 불러들이는데 Stream 객체를 이용하면 MemoryStream에 생성된 문서를 
  			        // 불러들일수가 있습니다.
			        memoryStream.Position = 0;
			        xmlDoc.Load( memoryStream );
                    memoryStream.Dispose();
            	}
	            catch (Exception e)
            	{
                	xmlDoc = null;
                    Debug.LogError("[GoFrameWork XML] CreateXMLFileFormat:" + e.Message);
                	return false;
            	}
            }
            finally
            {
                if (memoryStream != null)
                    memoryStream.Dispose();
            }
#endif
		}

        // 기본 설정한 xml파일이 없을 때 XML 포맷을 만든다.
		return bEmpty;
    }
	
	/// <summary>
	/// 버전 정보에 따라 강제 리셋을 할 수 있다.
	/// </summary>
	private string SaveXMLFile( bool bOverwritting )
	{
		// 이 타입의 XML 파일은 수정불가능하다.
		if( path_type != PATH_TYPE.SAVE )
		{
			Debug.LogError( "[ERROR] This PathType Not Support SaveXMLFile:" + path_type );
			return null;
		}
		
		string path = WWWPATH.ConvertSystemPath( GetFileName() );
		string xmlFile = string.Empty;
		
		// XML의 포맷이 없을 경우
		XmlDocument xmlDoc = null;
		bool IsNewFormat = CreateXMLFileFormat( ref xmlDoc, path );
		if( xmlDoc == null )
		{
			Debug.LogError( "[GoFrameWork XML] Faild CreateXMLFileFormat Null is xmlDoc:"+path );
			return null;
		}
		
		// XML 포맷이 새로 만들어지면 1열을 Create한다.
		if( IsNewFormat == true )
		{
			// XML 파일이 없으면 생성해야 한다.
			T data = NewObject();
			AutoSetAttribute( xmlDoc, data );
			xmlFile = WriteXMLFile( path, xmlDoc );
			Debug.LogWarning( "[GoFrameWork XML] Create New XML File:" + path );
		}
		// 기존 XML 파일을 초기화
		else if( bOverwritting == true )
		{
			// AutoSetAttribute에 넘길 데이터가 없을 경우 중복되지 않도록 하나를 만들어 중복 피하기
			// 파일만 존재하고 내용물이 없을 경우 SetAttribute가 Null이 되서 Error가 된다.
			// 현 XML Path의 모든 하위 Node를 삭제
			xmlDoc.DocumentElement.RemoveAll();
			if( m_xmlData.Count == 0 )
			{
				T data = NewObject();
				AutoSetAttribute( xmlDoc, data );
				xmlFile = WriteXMLFile( path, xmlDoc );
				Debug.LogWarning( "[GoFrameWork XML] Reset XML File:" + path );
			}
			else
			{
				// m_xmlData의 실질적인 데이터를 AutoSetAttribute에 넘겨준다.
				foreach( TYPE key in m_xmlData.Keys )
				{
					T data = FindData(key);
					if( data != null ) {
						AutoSetAttribute( xmlDoc, data );
					}
				}
				
				xmlFile = WriteXMLFile( path, xmlDoc );
				Debug.LogWarning( "[GoFrameWork XML] Save XML File:" + path );
			}
		}
		else
		{
			// 보안 처리가 되었으면 보안 데이터를
			if( UsingSecurity == true ) {
				xmlFile = WWWPATH.Encrypt( xmlDoc.InnerXml, GetWWWPath().XMLSecurityKey );
			}
			else {
				xmlFile = xmlDoc.InnerXml;
			}
			
			Debug.LogWarning( "[GoFrameWork XML] Load XML File:" + path );
		}
		
		if( xmlDoc != null )
		{
			xmlDoc.RemoveAll();
			xmlDoc = null;
		}
		
		return xmlFile;
	}
	
	/// <summary>
	/// 외국의 경우 원본 버전과 비교해 가장 최신의 것으로 설정해 주어야 한다.
	/// 만일, xml File이였다면 File 포인터는 별도로 삭제해 주어야 한다.
	/// 주의: 캐시 데이터가 멤버 데이터로 반드시 갱신되도록 하는 것 만이 유일한 버전관리이다.
	/// </summary>
	private bool IsCleanCaching( XmlDocument xmlDoc )
	{
		if( xmlDoc == null )
			return false;

		XmlNode xNode = xmlDoc.SelectSingleNode(xpathVersion);
		if( xNode != null )
		{
			string curVersion = PlayerPrefs.GetString( "ftpVersion" );
			if( string.IsNullOrEmpty( curVersion ) == true
			||  xNode.Attributes[0].Value != curVersion )
			{
				Debug.LogWarning( "[GoFrameWork XML] IsCleanCashing->PlayerPrefs ftpVersion:" + curVersion + 
					     	" -XML Version:" + xNode.Attributes[0].Value);
				
				// 사용 후, 다시 ftpVersion을 설정해 주어야 한다.
				PlayerPrefs.SetString( "ftpVersion", xNode.Attributes[0].Value );
				
				// 다운로드되는 버전 정보를 캐시에 저장, 버전이 변경됐으므로 Assets 테이블을 새롭게 자동 갱신 처리
				iDownloadMaster.IsCleanAssetsVersionTable = true;
				return true;
			}
		}
		
		return false;
	}

    public override void LoadTable()
    {
        StartCoroutine(OnLoadTable(false, false));
    }

    public override void LoadTable(bool bCashing)
    {
        StartCoroutine(OnLoadTable(bCashing, false));
    }

    protected IEnumerator OnLoadTable(bool bCashing, bool bResetTable)
    {
        Dispose();
		DownloadState = DWONLOAD_STATE.START;
		m_xmlData = new Dictionary<TYPE, T>();
		
        string path = GetFileName();
		if( string.IsNullOrEmpty( path ) == true ) {
			UnityEngine.Debug.LogError( "Not Define path" );
			yield break;
		}
		
		// 보안 모드(Security)일 경우, Xml 파일명 뒤에 _xxx를 붙인다.
		if( UsingSecurity == true ) {
			path = path + "_xxx";
		}
		
        string xmlFile = null;
		if( path_type == PATH_TYPE.SAVE )
		{
			// 트루일경우 초기화
			if( bResetTable == true ) {
				xmlFile = SaveXMLFile( true );
			}
			else {
				xmlFile = SaveXMLFile( false );
			}
			
			if( string.IsNullOrEmpty( xmlFile ) == true )
			{
				Debug.LogError( "[ERROR] Not Complete LoadXML:" + path );
				DownloadState = DWONLOAD_STATE.ERROR;
				yield break;
			}
		}
		else
		{
			if( bCashing == false )
			{
				if( path.Contains( "http://" ) == true
				||  path.Contains( "https://" ) == true ) {
					path = path + "?nocache=" + iUtil.GetClientTime();
				}
			}
			
			WWW www = new WWW(path);
            iDownloadMaster.CurDownloadFileName = Path.GetFileName(path);
			while (!www.isDone)
            {
                yield return null;
            }

			if (www.error != null) {
                Debug.LogError("[ERROR www] :" + www.error + "(" + path + ")");

			    www.Dispose();
			    www = null;
			    DownloadState = DWONLOAD_STATE.FAILED;
			    yield break;
			}
			iDownloadMaster.CurDownloadFileName = string.Empty;

			xmlFile = www.text;
            www.Dispose();
            www = null;
		}
		
		if( UsingSecurity == true )
		{
			xmlFile = WWWPATH.Decrypt( xmlFile, GetWWWPath().XMLSecurityKey );
		}
		
		if( xmlFile == null || string.IsNullOrEmpty( xmlFile ) == true )
		{
			UnityEngine.Debug.LogError( "[ERROR]XML File Error:" + path );
			DownloadState = DWONLOAD_STATE.ERROR;
			yield break;
		}
		
		// _ROOT를 root로 판단해 추출한다.
		XmlDocument xmlDoc = new XmlDocument();
		try
		{
			xmlDoc.LoadXml (xmlFile);
		}
		catch (Exception e)
		{
			Debug.LogError( "[GoFrameWork XML] Failed LoadXML.LoadXml:" + e );
			DownloadState = DWONLOAD_STATE.ERROR;
			yield break;
		}
		
		XmlElement elmRoot = xmlDoc.DocumentElement;
		XmlNodeList elemList = elmRoot.GetElementsByTagName("instance");
		
		// 멤버 변수의 리플렉션을 선언하고 테이블을 로딩한다.
		for(int i=0; i<elemList.Count; ++i)
		{
			if( AutoLoadFieldInfo( elemList[i].Attributes ) == false )
			{
				// Only a save table can be overwritten with the new format; a read-only table, or a reset
				// that still does not fit, fails instead of reloading forever.
				if( path_type != PATH_TYPE.SAVE || bResetTable == true )
				{
					DownloadState = DWONLOAD_STATE.ERROR;
					yield break;
				}
				UnityEngine.Debug.LogWarning( "Fixed XML File, Overwritting New Format" );
				ResetTable();
				yield break;
			}
		}
		
		// Cashing 데이터 처리시 버전에 따라 캐시 강제 삭제
		if( path.Contains( "idownloadmaster.xml" ) == true )
		{
			if( IsCleanCaching( xmlDoc ) == true )
			{
				Caching.CleanCache();
				Debug.LogError( "[GoFrameWork XML] CleanCache" );
			}
		}
		
		if( xmlDoc != null )
		{
			xmlDoc.RemoveAll();
			xmlDoc = null;
		}
		
		// 곧바로 완료 체크를 하면 안되고 Pause 상태를 체크해야 한다.  
		StartCoroutine( CompleteDownload() );
		DebugText = xmlFile;
	}

    public T FindData(TYPE key)
	{
		if( m_xmlData == null )
			return (default(T));
		
		if( m_xmlData.ContainsKey(key) == false )
			return (default(T));
		
		return m_xmlData[key];
	}
	
	public void FindAllKey( ref ArrayList keys )
	{
		if( m_xmlData == null )
		{
			return ;
		}

		foreach( TYPE key in m_xmlData.Keys )
		{
			keys.Add( key );
		}
	}
	
	public void FindAllKey( ref List<TYPE> keys )
	{
		if( m_xmlData == null )
		{
			return ;
		}
		
		foreach( TYPE key in m_xmlData.Keys )
		{
			keys.Add( key );
		}
	}
	
	/// <summary>
	/// 속도 저하될 수 있고 할당이 동적으로 바뀌므로 가급적 Off-line 로딩시 이용
	/// </summary>
    public void OrderByKey()
    {
		m_xmlData = m_xmlData.OrderBy(p => p.Key).
			ToDictionary(p => p.Key, p => p.Value);
	}
	
	public void OrderByKeyDescending()
	{
		m_xmlData = m_xmlData.OrderByDescending(p => p.Key).
			ToDictionary(p => p.Key, p => p.Value);
	}
	
	// keySelector => 무명 static 함수 대리자 (Predicate)
	public void OrderByValue<TSource> ( System.Func<KeyValuePair<TYPE,T>,TSource> keySelector )
	{
		// 소팅은 Select, Where 조건은 ToDictionary
		m_xmlData = m_xmlData.
			OrderBy(keySelector).
			ToDictionary(p => p.Key, p => p.Value);
	}
	
	public void OrderByValueDescending<TSource> ( System.Func<KeyValuePair<TYPE,T>,TSource> keySelector )
	{
		// 소팅은 Select, Where 조건은 ToDictionary
		m_xmlData = m_xmlData.
			OrderByDescending(keySelector).
			ToDictionary(p => p.Key, p => p.Value);
	}

	public List<TYPE> WhereValue( System.Func<KeyValuePair<TYPE, T>, bool> keySelector )
	{
		// 소팅은 Select, Where 조건은 ToDictionary
        return m_xmlData.Where(keySelector).
            ToDictionary(p => p.Key, p => p.Value).Keys.ToList();
	}
	
	public void FindAllData( ref List<T> list )
	{
		if( m_xmlData == null )
		{
			return ;
		}

		foreach( T data in m_xmlData.Values )
		{
			list.Add( data );
		}
    }
	
	public override void OnButtonCreateXML()
	{
		
	}

    public void ResetTable()
    {
        StartCoroutine(OnLoadTable(false, true));
    }

    /// <summary>
    /// 레퍼런스가 아닌 신규 클래스를 넘겨줄 때 T data = FindData("a"); data.value="100"; 메모리 낭비가 심하다.
    /// XML을 수정한 경우 SetTable( "m_index", data ) 수정한 데이터를 다시 같은 Key로 넘겨주어야 한다.
    /// </summary>
    public void AddData(TYPE key, T data)
    {
		if( data == null )
		{
			Debug.LogError( "[GoFrameWork XML] Failed Pointer SetData.data" );
			return;
		}
        
        if( m_xmlData.ContainsKey(key) == false )
        {
            AddTable( key, data );
        }
        else
        {
            m_xmlData[key] = data;
        }
    }

    public void CutData(TYPE key)
    {
        T data = FindData(key);
        if (data != null) {
            m_xmlData.Remove(key);
        }
		else {
			Debug.LogError( "Failed CutData:"+ key );
		}
    }

    /// <summary>
    /// 수정한 Data를 XML 파일에 저장한다.
    /// SetData로 갱신한 데이터를 완료해 준다.
    /// </summary>
    public void SaveData()
    {
		SaveXMLFile( true );	
    }
}


/// <summary>
/// Build Flow Version List XML Table
/// </summary>
public class AssetBundleVersionData
{
	public string 		FileName;
	public string 		type; // scene, prefab
	public bool			ftp;
	public int 			Version;
}

public class AssetsVersionTable : XMLTable<string,AssetBundleVersionData>
{
	public	AssetsVersionTable()
	{
		
	}
	
	public void FindAllKey( ref ArrayList keys, bool bIsFtp )
	{
		if( Instance.GetTable == null )
		{
			return ;
		}
		
		foreach( string key in Instance.GetTable.Keys )
		{
			AssetBundleVersionData data = Instance.FindData(key);
			if( data.ftp == bIsFtp ) {
				keys.Add( key );
			}
		}
	}

	public void FindAllData( ref List<AssetBundleVersionData> list, string[] exclude, bool bIsFtp )
	{
		if( Instance.GetTable == null )
		{
			return ;
		}

		foreach( AssetBundleVersionData data in GetTable.Values )
		{
			bool bInclude = false;
			if( exclude != null )
			{
				foreach( string filenames in exclude )
				{
					if( data.FileName.Equals( filenames ) )
					{
						bInclude = true;
						break;
					}
				}
			}
			
			if( bInclude == false
			&&  data.ftp == bIsFtp )
				list.Add( data );
		}
    }
}

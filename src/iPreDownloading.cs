/*
 * Holds a scene root's content hidden until downloads finish. Awake replaces shaders on bundled
 * materials, records the active direct children and deactivates them, and keeps the object across
 * scene loads. Start waits for the XML pre-download and this scene's download, creates extra
 * prefabs from Resources, adds extra scenes and waits for their callbacks and for their own
 * iPreDownloading roots. It then shows the recorded children and sets CompletePreDownloading.
 */
using UnityEngine;
using System;
using System.Collections;

public class iPreDownloading : MonoBehaviour
{
  public bool                       CompletePreDownloading = false;
  public Material                   skybox = null;
  public Material[]                 BundleInMaterials = null;

  ArrayList                         ActiveObjectList = null;
  public string[]                   AddSceneNames;
  public string[]                   AddObjectNames;
  int                               CountDownloadAddScene;
  public bool                       UsingCheckNetwork = true;
  public string                     IgnorActiveTagName = string.Empty;

  /// <summary>
  /// Looks the shader up by its own name through Shader.Find. If no shader of that name is found,
  /// it logs and returns the material's own shader.
  /// </summary>
  public static Shader ReplaceShader(Material m)
  {
    Material cm = new Material(m);
    string shaderName = cm.shader.name;
    Destroy(cm);
    Shader s = Shader.Find(shaderName);
    if(s == null)
    {
      Debug.LogError("Not Find Shader : " + shaderName);
      return m.shader;
    }
    return s;
  }

  /// <summary>
  /// Callback given to each AddScene call; Start waits until these calls bring the counter to zero.
  /// </summary>
  void CompleteDownloadAddScene(iScene scene)
  {
    CountDownloadAddScene--;
  }

  void Awake()
  {
    CompletePreDownloading = false;
    DontDestroyOnLoad(this.gameObject);

    for(int i=0;i < BundleInMaterials.Length;i++)
    {
      BundleInMaterials[i].shader = ReplaceShader(BundleInMaterials[i]);
      Debug.LogWarning("Replace Find Shader:" + BundleInMaterials[i].name);
    }
    ActiveObjectList = new ArrayList();
    GetActiveObjectList(this.gameObject.transform);
    for(int i=0;i < ActiveObjectList.Count;i++)
    {
      Transform t = (Transform)ActiveObjectList[i];
      if(t != null)
      {
        iUtil.SetActive(t.gameObject, false);
      }
    }
  }

  IEnumerator Start()
  {
    if(skybox != null)
    {
      RenderSettings.skybox = skybox;
    }
    CompletePreDownloading = false;
    // Order matters here. The XML state must reach COMPLETE before this scene is looked up, and
    // this scene's download must finish, or stop failed, before extra objects and scenes are added.
    while(iDownloadMaster.preDownloadXMLAll != iDownloadMaster.PreDownloadXMLState.COMPLETE)
    {
      yield return null;
    }
    // The scene is looked up by this object's name; with no such scene, the wait is skipped.
    iScene s = iSceneMaster.Instance.GetScene(this.name);
    if(s != null)
    {
      while(!s.IsCompleteDownload() && s.IsDownloadingScene())
      {
        yield return null;
      }
    }

    foreach(string n in AddObjectNames)
    {
      GameObject go = Resources.Load(n) as GameObject;
      if(go != null)
      {
        GameObject clone = Instantiate(go) as GameObject;
        if(clone != null)
        {
          clone.transform.parent = transform;
        }
      }
    }


    // The counter is set before any AddScene call, so a callback that runs during the loop still
    // counts down from the full number.
    CountDownloadAddScene = AddSceneNames.Length;
    foreach(string n in AddSceneNames)
    {
      iSceneMaster.Instance.AddScene(n,CompleteDownloadAddScene, true);
    }
    while(CountDownloadAddScene > 0)
    {
      yield return null;
    }
    foreach(string n in AddSceneNames)
    {
      // An added scene's root is found by the scene name, and only a root with its own
      // iPreDownloading is waited on.
      GameObject _root = GameObject.Find(n);
      if(_root != null)
      {
        iPreDownloading iPre = _root.GetComponent<iPreDownloading>();
        if(iPre != null)
        {
          while(!iPre.CompletePreDownloading)
          {
            yield return null;
          }
        }
      }
      else
      {
        Debug.LogError("[GoFrameWork] iPreDownloading Not Fine Scene Root:" + n);
      }
    }
    for(int i=0;i < ActiveObjectList.Count;i++)
    {
      Transform t = (Transform)ActiveObjectList[i];
      if(t != null)
      {
        iUtil.SetActive(t.gameObject, true);
      }
    }

    // Other instances poll CompletePreDownloading, so it must turn true only after the children are
    // shown.
    ActiveObjectList = null;
    CompletePreDownloading = true;
  }

  /// <summary>
  /// Only direct children are checked. A child is skipped if it is inactive, has an XML_Hader
  /// anywhere below it, or carries IgnorActiveTagName, and skipped children are never hidden or
  /// shown.
  /// </summary>
  void GetActiveObjectList(Transform child)
  {
    foreach(Transform t in child)
    {
      if(t.gameObject.activeSelf == true)
      {
        XML_Hader xml_header = t.gameObject.GetComponentInChildren<XML_Hader>();
        if(xml_header == null)
        {
          if(t.CompareTag(IgnorActiveTagName) == false)
          {
            ActiveObjectList.Add(t);
          }
          else
          {
            Debug.Log("[GoFramework] IgnorActiveTag GameObject : " + IgnorActiveTagName);
          }
        }
      }
    }
  }
}

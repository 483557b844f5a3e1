/*
 * Assembles one skinned character on this object from a list of part names. Start clears any child
 * SkinnedMeshRenderers, waits until they are gone, adds an empty SkinnedMeshRenderer to the root
 * and caches every Transform below it as a bone candidate. Generate starts a coroutine that waits
 * for Start and for any earlier run, loads each part's model and material through iDownloadMaster,
 * and lets AddList gather sub-meshes, materials and bones into shared lists. Those lists are
 * combined into the root renderer, and DestroyOldMaterials then releases materials from the
 * previous name set. ImportMaterialsPath fills the root paths and import lists from a project
 * folder of .mat files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class CustomCharacterRoot : MonoBehaviour
{
  public  bool                                  UsingPrevLoading = false;
  public  string                                ModelsRootPath = string.Empty;
  public  string                                MaterialsRootPath = string.Empty;
  public  string[]                              models;

  /// <summary>
  /// Filled by AddList during a generation and set to null once it ends, so they only hold data
  /// while a _Generate run is active.
  /// </summary>
  List<CombineInstance>                         combineInstances; // meshes to combine
  List<Material>	                              materials; // materials to use
  List<Transform>	                              bones; // bones to use
  /// <summary>
  /// Bone candidates, captured in Start after the old renderers are gone and the root renderer
  /// exists; AddList matches bone names against it.
  /// </summary>
  Transform[]                                   transformsRoot;

  public  List<string>                          importDummyNames;
  public  List<string>                          importMaterialsPath;
  public int[]                                  selectedResolution;

  private bool                                  bStart = false;
  /// <summary>
  /// Gate that lets only one _Generate coroutine build at a time; every exit path of _Generate
  /// resets it to false.
  /// </summary>
  private bool                                  bIsGenerate = false;
  /// <summary>
  /// Part names from the last finished generation, kept so the next one can tell which materials
  /// changed.
  /// </summary>
  private   string[]                            OldTarget;

  IEnumerator Start()
	{
    if(String.IsNullOrEmpty(ModelsRootPath))
    {
      Debug.LogError("Not Define ModelsRootPath");
      yield break;
    }
    if(String.IsNullOrEmpty(MaterialsRootPath))
    {
      Debug.LogError("Not Define MaterialsRootPath");
      yield break;
    }

    // Destroy is deferred to the end of the frame, so the loop below polls each frame until no
    // SkinnedMeshRenderer remains before the root one is added.
    foreach(SkinnedMeshRenderer smr in transform.GetComponentsInChildren<SkinnedMeshRenderer>())
    {
      Destroy(smr.gameObject);
    }
    while(true)
    {
      if(transform.GetComponentsInChildren<SkinnedMeshRenderer>().Length == 0)
        break;

      yield return null;
    }

    gameObject.AddComponent<SkinnedMeshRenderer>();
    transformsRoot = transform.GetComponentsInChildren<Transform>();

    if(UsingPrevLoading == true)
    {
      Generate(models);
    }
    bStart = true;
  }

  void OnDestroy()
  {
    combineInstances = null;
    materials = null;
    transformsRoot = null;
    bones = null;
    importDummyNames = null;
    importMaterialsPath = null;
  }

  public void AutoGenerate()
  {
    Generate(models);
  }
  /// <summary>
  /// Adds one part: its material, one CombineInstance per sub-mesh of its shared mesh, and the root
  /// Transforms named in its SkinnedMeshInfo. It needs the import lists, transformsRoot and the
  /// three generation lists to be non-null, and logs and adds nothing otherwise.
  /// </summary>
  void AddList(GameObject child, Material mat)
  {
    /* Pointer Null Check */
    if(importDummyNames == null || importMaterialsPath == null)
    {
      Debug.LogError("Failed Pointer");
      return;
    }
    if(transformsRoot == null)
    {
      Debug.LogError("Failed Pointer");
      return;
    }
    if(combineInstances == null)
    {
      Debug.LogError("Failed Pointer");
      return;
    }
    if(materials == null)
    {
      Debug.LogError("Failed Pointer");
      return;
    }
    if(bones == null)
    {
      Debug.LogError("Failed Pointer");
      return;
    }

    /* Check Component */
    SkinnedMeshInfo  mi = child.GetComponent<SkinnedMeshInfo>();
    if(mi == null || mi.bonesName == null)
    {
      Debug.LogError("Not Find Component SkinnedMeshInfo");
      return;
    }
    SkinnedMeshRenderer smr = child.GetComponent<SkinnedMeshRenderer>();
    if(smr == null)
    {
      Debug.LogError("Not Find Component SkinnedMeshRenderer");
      return;
    }
    /* Insert Material */
    if(mat != null)
    {
      // One material is added per part, while combineInstances grows once per sub-mesh, so the
      // order of parts sets the order of both.
      materials.Add(mat);
    }
    // Collect mesh info
    for(int s = 0;s < smr.sharedMesh.subMeshCount;s++)
    {
      CombineInstance ci = new CombineInstance();
      ci.mesh = smr.sharedMesh;
      ci.subMeshIndex = s;
      combineInstances.Add(ci);
    }
    // Collect bones
    foreach(string boneName in mi.bonesName)
    {
      foreach(Transform bone in transformsRoot)
      {
        if(bone == null)
        {
          Debug.LogError("Failed Pointer");
          continue;
        }
        /* match Name? */
        if(bone.name != boneName)
        {
          continue;
        }
        bones.Add(bone);
        break;
      }
    }
  }
  #region Standard Generate
  public void Generate(string[] materialsName)
  {
    StartCoroutine(_Generate(materialsName));
  }
  /// <summary>
  /// Each entry is split at '@' and the part before it names the model, while the whole entry names
  /// the material. For example "body01@red" loads ModelsRootPath + "/body01" and MaterialsRootPath
  /// + "/body01@red".
  /// </summary>
  IEnumerator _Generate(string[] materialsName)
  {
    while(bStart == false)
    {
      // Generate calls made before Start finishes wait here, which is how UsingPrevLoading and
      // early callers get the cached bone list.
      yield return new WaitForSeconds(iUtil.yieldTime);
    }
    while(bIsGenerate == true)
    {
      yield return new WaitForSeconds(iUtil.yieldTime);
    }
    bIsGenerate = true;

    combineInstances = new List<CombineInstance>();
    materials = new List<Material>();
    bones = new List<Transform>();



    /* 버그 수정을 위해 파일명 null 인것이 있으면 빠져나간다..*/
    foreach(string n in materialsName)
    {
      if(String.IsNullOrEmpty(n))
      {
        Debug.LogError("Models Name is NULL");
        Debug.LogWarning("Please Check Save XML Version");
        bIsGenerate = false;
        yield break;
      }
    }

    float startTime = Time.realtimeSinceStartup;

    for(int n = 0;n < materialsName.Length;n++)
    {
      string[] tokens = materialsName[n].Split('@');
      if(tokens.Length < 1)
      {
        Debug.LogError("Failed Object Naming %");
        bIsGenerate = false;
        yield break;
      }

      string modelFile = tokens[0];
      IEnumerator r = iDownloadMaster.Instance.Load<GameObject>(this.gameObject,
                ModelsRootPath + "/" + modelFile, null);
      // Steps the loader by hand and yields what it yields, so r.Current ends up holding the
      // loaded asset.
      while(r.MoveNext())
      {
        yield return r.Current;
      }


      GameObject child = r.Current as GameObject;
      #region Material
      Material mat = null;
      string materialName = MaterialsRootPath + "/" + materialsName[n];
      // If a download table already exists for this material, it is read from that table instead
      // of being loaded again.
      iDownload_AssetBundle dm = iDownloadMaster.Instance.GetDownloadTable(materialName);
      if(dm == null)
      {
        r = iDownloadMaster.Instance.Load<Material>(this.gameObject, materialName
            ,null);
        while(r.MoveNext())
        {
          yield return r.Current;
        }            
        mat = r.Current as Material;
      }
      else
      {
        mat = dm.GetStreamData<Material>(materialName);
      }

      if(mat != null)
      {
        AddList(child,mat);
      }
      else
      {
        Debug.LogError("Failed Point mat is null :" + materialName);
        // Debug.Break pauses the editor; the part is skipped and the loop goes on.
        Debug.Break();
      }
      #endregion Material
    }

    SkinnedMeshRenderer r_smr = transform.GetComponent<SkinnedMeshRenderer>();
    if(r_smr == null)
    {
      Debug.LogError("Not Find Component:SkinnedMeshRedderer");
      bIsGenerate = false;
      yield break;
    }
    r_smr.sharedMesh = new Mesh();
    // mergeSubMeshes false keeps one sub-mesh per CombineInstance so each lines up with a material
    // slot, and useMatrices false ignores the instances' transforms.
    r_smr.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
    r_smr.bones = bones.ToArray();
    r_smr.materials = materials.ToArray();


    Debug.Log("Generating character took: " + (Time.realtimeSinceStartup - startTime) * 1000 + " ms");

    /* Dispose Operation */
    combineInstances = null;
    materials = null;
    bones = null;

    DestroyOldMaterials(materialsName);
    bIsGenerate = false;
  }
  #endregion Standard Generate

  /// <summary>
  /// Compares the new names with the previous ones slot by slot and passes each changed old
  /// material path to iDownloadMaster.Cut. For example old {"a@1","b@1"} and new {"a@1","b@2"} cut
  /// only MaterialsRootPath + "/b@1". The first call only records names, and a length mismatch
  /// returns without recording.
  /// </summary>
  public void DestroyOldMaterials(string[] materialsName)
  {
    if(OldTarget != null)
    {
      if(OldTarget.Length != materialsName.Length)
      {
        Debug.LogError("Not Equal string length");
        return;
      }
      for(int i =0;i < OldTarget.Length;i++)
      {
        if(OldTarget[i].Equals(materialsName[i]) == false)
        {
          iDownloadMaster.Instance.Cut(MaterialsRootPath + "/" + OldTarget[i]);
        }
      }
    }
    else
    {
      OldTarget = new string[materialsName.Length];
    }
    for(int i =0;i < OldTarget.Length;i++)
    {
      OldTarget[i] = String.Copy(materialsName[i]);
    }
  }

  /// <summary>
  /// Trace for the path "Assets/Chars/(CustomCharacter)/Hero/body.fbx": the directory without
  /// "Assets/" is "Chars/(CustomCharacter)/Hero", ModelsRootPath becomes "Hero", and .mat files are
  /// searched in dataPath + "/Chars/(Material)/Hero/materials".
  /// </summary>
  public void ImportMaterialsPath(SkinnedMeshRenderer smr, string path)
  {
    if(importDummyNames == null)
    {
      importDummyNames = new List<string>();
    }
    if(importMaterialsPath == null)
    {
      importMaterialsPath = new List<string>();
    }
    if(smr == null)
    {
      Debug.LogError("Not Find Component SkinnedMeshRenderer");
      return;
    }
    string tempPath = Path.GetDirectoryName(path);
    tempPath = tempPath.Remove(0,"Assets/".Length);
    string[] tokens = tempPath.Split(new char[]{'/','\\'});
    if(tokens.Length < 1)
    {
      Debug.LogError("Failed splite path:" + tempPath);
      return;
    }
    /* (CustoCharacter)가 파일명에 포함되어 있지않으면 예외처리 */
    int countIndex = tempPath.IndexOf("(CustomCharacter)/");
    if(countIndex < 0)
    {
      Debug.LogError("Not Find Root Directroy:(CustomCharacter)");
      return;
    }

    string tempModelsRootPath = tempPath.Remove(0,countIndex + "(CustomCharacter)/".Length);
    if(String.IsNullOrEmpty(tempModelsRootPath))
    {
      Debug.LogError("Failed filename is null");
      return;
    }
    
    tempPath = Application.dataPath + "/" + tempPath;
    string checkName = smr.name;
    string insertDummyName = checkName;
    // The dummy name is the renderer name up to the first '-', so "body-01" is recorded once as
    // "body".
    int countDummyName = insertDummyName.IndexOf('-');
    if(countDummyName >= 0)
    {
      insertDummyName = insertDummyName.Substring(0,countDummyName);
    }

    if(importDummyNames.Contains(insertDummyName) == false)
    {
      importDummyNames.Add(insertDummyName);
    }

    string materialRoot = "/materials";
    tempPath = tempPath.Replace("(CustomCharacter)","(Material)");
    tempPath += materialRoot;

    string[] path_materials = Directory.GetFiles(tempPath,"*.mat");
    foreach(string p in path_materials)
    {
      // The test is against the whole file path, and every match resets both root paths to the
      // same values.
      if(p.Contains(checkName) == true)
      {
        string realName = Path.GetFileNameWithoutExtension(p);
        ModelsRootPath = tempModelsRootPath;
        MaterialsRootPath = ModelsRootPath + materialRoot;
        importMaterialsPath.Add(realName);
      }
    }

    // The count covers all calls so far, so this only reports when no call has found a material
    // yet.
    if(importMaterialsPath.Count == 0)
    {
      Debug.LogError("Not Find Materials:" + checkName);
      Debug.Break();
    }
  }
}

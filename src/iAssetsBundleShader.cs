/*
 * Swaps each listed material's shader for the one Shader.Find returns under the same name, and
 * keeps the original shader when no shader of that name is found.
 */
using UnityEngine;

public class iAssetsBundleShader : MonoBehaviour {

    public Material[] BundleInMaterials;

    void Start()
    {
        for (int loop = 0; loop < BundleInMaterials.Length; ++loop)
        {
            BundleInMaterials[loop].shader = ReplaceShader(BundleInMaterials[loop]);
            Debug.LogWarning("Replace Find Shader:" + BundleInMaterials[loop].name);
        }
    }

    public static Shader ReplaceShader(Material m)
    {
        // The lookup runs on a copy, so m is left untouched, and the copy is destroyed afterwards.
        Material tempMaterial = new Material(m);

        string name = tempMaterial.shader.name;

        tempMaterial.shader = Shader.Find(name);
        Destroy(tempMaterial);

        if (tempMaterial.shader == null)
        {
            Debug.LogError("Not Find Shader : " + name);
            return m.shader;
        }
        return tempMaterial.shader;
    }
}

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
        Material gntemp = new Material(m);

        string name = gntemp.shader.name;

        gntemp.shader = Shader.Find(name);
        Destroy(gntemp);

        if (gntemp.shader == null)
        {
            Debug.LogError("Not Find Shader : " + name);
            return m.shader;
        }
        return gntemp.shader;
    }
}

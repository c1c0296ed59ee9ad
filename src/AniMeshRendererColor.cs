/*
 * Writes NewColor into a named color property on every material of this renderer. It writes only
 * when NewColor differs from the last value applied, so frames where nothing changes cost no
 * writes.
 */
using UnityEngine;

public class AniMeshRendererColor : MonoBehaviour {
	
	private Material[] materials;
	
	public Color NewColor = Color.white;
    public string ShaderPropertyName = "_TintColor";
	
	private Color nowColor = Color.white;
	
	void Awake()
    {
		// renderer.materials returns per-renderer instances, so other objects sharing the material
		// keep their color.
		materials = renderer.materials;
		if(materials.Length > 0)
        {
			nowColor = materials[0].GetColor(ShaderPropertyName);
		}
	}
	
	void Update()
    {
		if(materials.Length > 0 && nowColor != NewColor)
        {
			for(int i=0; i<materials.Length; i++)
            {
                Material material = materials[i];
                if(material == null)
                    continue;
                
                material.SetColor(ShaderPropertyName, NewColor);
			}
			nowColor = NewColor;
		}
	}
}

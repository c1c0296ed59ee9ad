using UnityEngine;
[ExecuteInEditMode]
//랜더러 전체 컬러 조정 스클립트 에디터 상에서 실행됨
public class AniMeshRenderer_Allcolor : MonoBehaviour
{
   public Color Color;  //랜더러 컬러 변수
   public string materialColor = "_TintColor"; //쉐이더의  매개변수 이름, 이 매개 변수명을 가진 변수만 수정 가능
   
   void OnRenderObject()
   {
       // This writes the shared material, so every renderer using it changes, in edit mode as
       // well.
       renderer.sharedMaterial.SetColor(materialColor, Color);
   }
}

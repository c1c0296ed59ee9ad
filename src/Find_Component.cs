using UnityEngine;
using System.Reflection;
using System;


/// <summary>
/// FindByName here always returns null; binding by name is done by FindComponentUtil.FindField.
/// </summary>
public abstract class FindComponent : MonoBehaviour
{
    protected FindComponent()
    {
    }

    protected void _playEffect(Script.Data.Enum.E_SoundPath soundPath)
    {
        if (SoundManager.Instance == null)
            return;

        SoundManager.Instance.PlayEffect(soundPath);
    }

    public virtual void Find() { }
    public T FindByName<T>(string name) where T : Component
    {
        return null as T;
    }

    public GameObject FindByName(string name)
    {
        return null;
    }
}

public static class FindComponentUtil
{
    /// <summary>
    /// mono에서 <see cref="MonoBehaviour"/>의 상속을 받는 모든 자식을 조회합니다.
    /// mono에 속한 인스턴스 필드 중 <see cref="GameObject"/>, <see cref="Component"/>, <see cref="Transform"/>, <see cref="UILabel"/>, <see cref="UISprite"/>
    /// 변수명과 오브젝트의 이름을 비교해 null이면 바인딩 해줍니다.
    /// </summary>
    public static void FindField<T>(this FindComponent mono) where T : Component
    {
        // Includes inactive children, so UI that is hidden at bind time still gets bound.
        T[] comps = mono.GetComponentsInChildren<T>(true);

        Type monoType = mono.GetType();

        findField(mono, comps, monoType);
        // Private fields of a base type are not returned for the derived type, so every level of
        // the hierarchy is searched on its own.
        while (monoType.BaseType != null)
        {
            monoType = monoType.BaseType;

            findField(mono, comps, monoType);
        }
    }

    private static void findField<T>(FindComponent mono, T[] components, Type type) where T : Component
    {
        string tab, fieldName;

        var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo info = fields[i];
            // Fields that are already set, for example by the inspector, are left unchanged.
            if (info.GetValue(mono) != null)
            {
                continue;
            }

            // Only exact type matches are bound; a field declared as a base or derived type is
            // skipped.
            if (info.FieldType != typeof(T))
            {
                continue;
            }

            foreach (T go in components)
            {
                fieldName = transText(info.Name);
                tab = transText(go.name);

                // Names are compared lower-cased and without spaces, so a field "m_Label" never
                // matches an object "Label". When several children match, the last one wins.
                if (fieldName == tab)
                {
                    info.SetValue(mono, go);
                }
                else
                {
                    string typeName = typeof(T).ToString();
                    // A child named after its widget type, such as "Label" for a UILabel, is
                    // matched by its parent's name plus that type name: parent "Title" with child
                    // "Label" binds a field named labelTitle.
                    if ((go is UIWidget) && typeName.StartsWith("UI"))
                    {
                        typeName = typeName.Replace("UI", string.Empty);
                    }

                    if (tab == transText(typeName))
                    {
                        Transform parent = go.transform.parent;
                        if (parent == null)
                        {
                            continue;
                        }

                        if (fieldName == transText(tab, parent.name))
                        {
                            info.SetValue(mono, go);
                        }
                    }
                }

            }
        }
    }

    private static string transText(params string[] strs)
    {
        return string.Concat(strs).ToLower().Replace(" ", string.Empty);
    }
}

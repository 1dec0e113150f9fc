/*
 * Keeps a reference to a CustomProjectSetting asset, set in the Inspector or through the property,
 * and is marked to run in edit mode too.
 */
using UnityEngine;
using Utage;

/// <summary>
/// プロジェクトの製作時点で作成している設定ファイルをロードする
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Utage/Lib/Other/BootCustomProjectSetting")]
public class BootCustomProjectSetting : MonoBehaviour
{
    //プロジェクト設定データ
    [SerializeField]
    CustomProjectSetting customProjectSetting;
    public CustomProjectSetting CustomProjectSetting
    {
        get { return customProjectSetting; }
        set { customProjectSetting = value; }
    }
}

/*
 * Applies the current quality level's shader LOD to this object's renderer material when it
 * starts, and again on every OnQualityChange until it is destroyed.
 */
using UnityEngine;

namespace BelmeZa {
internal class ShaderQuality : UnityBehaviour {
	
    void Start()
    {
        // Applies the current level first, because subscribing only catches later changes.
        QualityManager_OnQualityChange(QualityManager.Instance.CurrentQuality, QualityManager.Instance.m_QualitySettings[QualityManager.Instance.CurrentQuality]);
        BelmeZa.QualityManager.OnQualityChange += QualityManager_OnQualityChange;
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        BelmeZa.QualityManager.OnQualityChange -= QualityManager_OnQualityChange;
    }

    private void QualityManager_OnQualityChange(int a_NewQuality, BelmeZa.QualitySettings a_NewQualitySettings)
    {
        GetComponent<Renderer>().material.shader.maximumLOD = a_NewQualitySettings.m_ShaderLOD;
    }


}

}

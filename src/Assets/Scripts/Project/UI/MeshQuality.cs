/*
 * Keeps one instantiated copy of a loaded RData target as a child of this object. Start subscribes
 * to quality changes and loads the base RData. Start, SetMesh and each quality change run
 * UpdateMesh, which waits for Load and then replaces the child only when the loaded object's name
 * differs from the current child's. OnDestroy disposes the RData and unsubscribes.
 */
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
class MeshQuality : UnityBehaviour
{
    public RData m_BaseMesh;

    private Transform m_CurrentMesh;

    // Use this for initialization
    private void Start() {
        QualityManager.OnQualityChange += QualityManager_OnQualityChange;
        this.StartCoroutineAdvanced(UpdateMesh());
    }

    IEnumerator UpdateMesh() {
        yield return m_BaseMesh.Load();
        Data_OnMeshLoaded(m_BaseMesh.target);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        m_BaseMesh.Dispose();

        QualityManager.OnQualityChange -= QualityManager_OnQualityChange;
    }

    public void SetMesh(RData a_NewMesh) {    
        m_BaseMesh.Dispose();

        m_BaseMesh = a_NewMesh;
        this.StartCoroutineAdvanced(UpdateMesh());
    }

    private void QualityManager_OnQualityChange(int a_NewQuality, QualitySettings a_NewQualitySettings) {
        m_BaseMesh.Dispose();
        this.StartCoroutineAdvanced(UpdateMesh());
    }

	void Data_OnMeshLoaded (Object a_MeshObject)
	{
        if (a_MeshObject == null)
        {
            Debug.LogWarning("Unable to load the RData : " + m_BaseMesh, gameObject);
            return;
        }

        // A loaded object with the same name as the current child keeps the existing instance, so
        // nothing is rebuilt.
        if (m_CurrentMesh == null || m_CurrentMesh.name.CompareTo(a_MeshObject.name) != 0)
        {
            if (m_CurrentMesh != null)
            {
                Destroy(m_CurrentMesh.gameObject);
            }

            m_CurrentMesh = (Instantiate(a_MeshObject) as GameObject).transform;
            // The target must be a GameObject. The values it has when instantiated at the root are
            // reapplied as local values, so a prefab at (0,1,0) ends up one unit above this
            // object, in this object's space.
            Vector3 lPos = m_CurrentMesh.position;
            Vector3 lScale = m_CurrentMesh.lossyScale;
            Quaternion lRotation = m_CurrentMesh.rotation;

            m_CurrentMesh.name = a_MeshObject.name;
            m_CurrentMesh.ChangeParent(transform, true);

            m_CurrentMesh.localPosition = lPos;
            m_CurrentMesh.localScale = lScale;
            m_CurrentMesh.localRotation = lRotation;
        }
	}



}
}

/*
 * Editor context-menu helper that sizes this object to the parent BoxCollider, turns it 180
 * degrees about Y and moves it back by half the collider depth, so the quad sits on the collider's
 * negative-Z face.
 */
using UnityEngine;

public class BuildQuad : MonoBehaviour
{
    //rotate
    Vector3 rotateV3 = new Vector3(0, 180, 0);
    Vector3 positionNew = Vector3.zero;

    //transform
    Transform _transform;

    //collider
    BoxCollider _collider;

    //editor
    [ContextMenu("Build Quad")]
    //билд
    public void Build()   {
        _transform = transform;
        _collider = GetComponentInParent<BoxCollider>();

        _transform.localScale = _collider.size;
        _transform.localRotation = new Quaternion(0, 0, 0, 0);
        _transform.Rotate(rotateV3);
        positionNew.z = -(_collider.size.z * 0.5f);
        _transform.localPosition = positionNew;
        
    }
}

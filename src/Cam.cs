/*
 * Each frame moves this object to MeuObjeto's position plus Offset, so it follows the target
 * rigidly.
 */
using UnityEngine;

public class Cam : MonoBehaviour
{
    public Transform MeuObjeto;

    public Vector3 Offset;

    private void Update()
    {
        transform.position = new Vector3(MeuObjeto.position.x + Offset.x,
            MeuObjeto.position.y + Offset.y, MeuObjeto.position.z + Offset.z);
    }
}

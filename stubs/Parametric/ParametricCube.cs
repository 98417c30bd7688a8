// Stand-in for the parametric mesh scripts: a box of _width x _height x _depth; ShowMesh builds its corners, and nothing is drawn.
using UnityEngine;

public class ParametricCube : MonoBehaviour
{
    public float _width = 1f;
    public float _height = 1f;
    public float _depth = 1f;
    public Vector3[] vertices = new Vector3[0];

    public void ShowMesh()
    {
        vertices = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            vertices[i] = new Vector3(((i & 1) - 0.5f) * _width, (((i >> 1) & 1) - 0.5f) * _height, (((i >> 2) & 1) - 0.5f) * _depth);
        }
    }
}

// Stand-in for the parametric mesh scripts: a cylinder of _radius and _height along y; ShowMesh builds its two rings of points, and nothing is drawn.
using UnityEngine;

public class ParametricCylinder : MonoBehaviour
{
    public float _radius = 0.5f;
    public float _height = 1f;
    private const int segments = 12;
    public Vector3[] vertices = new Vector3[0];

    public void ShowMesh()
    {
        vertices = new Vector3[segments * 2];
        for (int i = 0; i < segments; i++)
        {
            float angle = i * 2f * Mathf.PI / segments;
            Vector3 rim = new Vector3(_radius * (float)System.Math.Cos(angle), 0f, _radius * (float)System.Math.Sin(angle));
            vertices[i] = rim + Vector3.up * (-_height / 2f);
            vertices[segments + i] = rim + Vector3.up * (_height / 2f);
        }
    }
}

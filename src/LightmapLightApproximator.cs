/*
 * Dims or brightens the listed lights to match the baked lighting below them. Each frame, rays
 * from the caster transforms hit lightmapped mesh colliders, and the lightmap texels at the hits
 * are averaged. The smoothed grayscale then scales each light's intensity recorded at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightmapLightApproximator : MonoBehaviour {

    public List<Light> lights;

    /// <summary>
    /// Index-matched with lights; lights added after Start have no entry.
    /// </summary>
    private List<float> _originalIntensities;
    public Vector3 rayDirection = new Vector3(0, -1, 0);

    public float rayMaxDistance = 3;

    public List<Transform> rayCasterTransforms;

    public LayerMask mask = -1; // -1: Everything.

    public float intensityMultip = 1.0f;

    public float fadeSpeed = 4.0f;

    private float _lightmapIntensity = 1.0f;

    public LightmapLightApproximator()
    {
    }

	// Use this for initialization
	void Start () {
        _originalIntensities = new List<float>();

        for (int i = 0; i < lights.Count; ++i)
        {
            _originalIntensities.Add(lights[i].intensity);
        }

	}
	
	// Update is called once per frame
	void Update () {
        Color sum = Color.black;
        int cnt = 0;

        RaycastHit hit;

        for (int i = 0; i < rayCasterTransforms.Count; ++i)
        {
            if (Physics.Raycast(rayCasterTransforms[i].position, rayDirection, out hit, rayMaxDistance, mask.value))
            {
                MeshCollider meshCol = (hit.collider as MeshCollider);
                Renderer r = hit.collider.renderer;

                // Only mesh colliders with a renderer are sampled, and lightmap indices of 250 or
                // more are skipped.
                if (r != null && meshCol != null && r.lightmapIndex < 250)
                {

                    LightmapData lightmapData = LightmapSettings.lightmaps[r.lightmapIndex];
                    Texture2D lightmapFar = lightmapData.lightmapFar;

                    Vector2 coord = hit.lightmapCoord;
                    // Scale coord to pixel coords.
                    coord.x *= lightmapFar.width;
                    coord.y *= lightmapFar.height;

                    Color pixel = lightmapFar.GetPixel((int)coord.x, (int)coord.y);

                    sum += pixel;
                    ++cnt;
                }

            }
        }

        // With no valid hit the lights keep their last intensity.
        if (cnt > 0)
        {

            sum /= cnt;

            // Example: average grayscale 0.4 with fadeSpeed 4 and deltaTime 0.02 moves 1.0 to
            // 0.952.
            _lightmapIntensity = Mathf.Lerp(_lightmapIntensity, sum.grayscale, Time.deltaTime * fadeSpeed);

            for (int i = 0; i < lights.Count; ++i)
            {
                lights[i].intensity = _originalIntensities[i] * _lightmapIntensity * intensityMultip;
            }
        }
	}
}

/*
 * Fades the renderer's _TintColor from startColor to endColor over totalTime seconds each time the
 * component is enabled. It works on a per-instance material copy and then disables itself.
 */
using UnityEngine;

public class ParticleSystemColorAnim : MonoBehaviour
{
    public ParticleSystemRenderer pr;
    public Color startColor;
    public Color endColor;
    public float totalTime;
    public bool playPSOnEnable;

    private float elapsedTime;

    void Awake()
    {
        // Replaces any inspector-assigned renderer with the one on this object.
        pr = GetComponent<ParticleSystemRenderer>();

        //fazer cópia do material para não mudar o original em asset e assim alterar outras partículas
        Material mat = Object.Instantiate(pr.material);
        pr.material = mat;
    }

    void OnEnable()
    {
        elapsedTime = 0;
        if (playPSOnEnable)
            GetComponent<ParticleSystem>().Play();

        pr.material.SetColor("_TintColor", startColor);
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;
        // With totalTime 2 and 1 s elapsed, the value is 0.5, the halfway color. At 1 the script
        // disables itself; enabling it again restarts from startColor.
        float timeValue = Mathf.Clamp01(elapsedTime / totalTime);

        pr.material.SetColor("_TintColor", Color.Lerp(startColor, endColor, timeValue));

        if (timeValue == 1)
            enabled = false;
    }
	

}

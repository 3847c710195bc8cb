/*
 * Destroys its object lifeTime seconds after Start and, during the last second, fades the
 * renderer's material alpha from 1 to 0.
 */
using UnityEngine;

public class Suicide : MonoBehaviour
{
    public float lifeTime;

    float time;

    void Start()
    {
        time = 0;
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        time += Time.deltaTime;

        if (GetComponent<Renderer>() != null)
        {
            if ((lifeTime - time) < 1.0f)
            {
                // For example, lifeTime 3 at time 2.5 gives alpha 0.5, with the colour forced to
                // white.
                float a = (lifeTime - time);
                if (a < 0)
                    a = 0;

                GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, a));
            }
        }
    }
}

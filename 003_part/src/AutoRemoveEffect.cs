using UnityEngine;

public class AutoRemoveEffect : MonoBehaviour
{
   private  ParticleSystem[] particleSystems;
    // Start is called before the first frame update
    void Start()
    {
        particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // Destroys once every child particle system has stopped; with none found it goes on the
        // first Update.
        bool allEnd = true;
        foreach (var part in particleSystems)
        {
            if (!part.isStopped)
            {
                allEnd = false;
            }
        }

        if (allEnd)
        {
            Destroy(gameObject);
        }
    }
}

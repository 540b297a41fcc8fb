using UnityEngine;

/// <summary>
/// An effect that PoolManager spawns (explosion, dust ...): play shows it and starts its
/// particles; after Duration seconds it hides and is free for the next spawn.
/// </summary>
public class PooledEffect : MonoBehaviour
{
    public float Duration = 2f;

    public void play()
    {
        gameObject.SetActive(true);
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
            particles.Play();
        CancelInvoke("Finish");
        Invoke("Finish", Duration);
    }

    void Finish()
    {
        gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Plays all assigned particle systems together and destroys the GameObject once the longest of
/// them should have finished.
/// </summary>
public class SpawnedParticles : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _particleSystems;

    public void Play()
    {
        for(int i = 0, iLength = _particleSystems.Length; i < iLength; i++)
        {
            _particleSystems[i].Play();
        }

        Destroy(gameObject, GetLongestDuration());
    }

    private float GetLongestDuration()
    {
        var longestTime = float.MinValue;
        for(int i = 0, iLength = _particleSystems.Length; i < iLength; i++)
        {
            var main = _particleSystems[i].main;
            // Each system's end time is its duration plus its largest start lifetime; e.g. 2 + 1.5
            // gives 3.5 s.
            longestTime = Mathf.Max(longestTime, main.duration + main.startLifetime.constantMax);
        }
        return longestTime;
    }
}

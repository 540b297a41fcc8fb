using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The race's sounds by name with their volumes, and the bonuses and effects that the track
/// spawns. A spawned bonus or effect that is hidden again is used for the next one of its name.
/// </summary>
public class PoolManager : MonoBehaviour
{
    [Serializable]
    public class Sound
    {
        public string name;
        public AudioClip[] clips;
    }

    public static PoolManager Instance;

    public float weaponsVol = 1f;
    public float bonusTakedVoiceVol = 1f;
    public float smallPointBonusVol = 1f;
    public float collisionVol = 1f;
    public float collisionWallVol = 1f;
    public float effectsVol = 1f;
    public float engineLoopVol = 1f;
    public float engineLoopPitch = 1f;
    public float engineDopplerEffects = 1f;
    public float shipSoundMaxDistance = 100f;

    public Sound[] sounds;
    public ABonus[] bonusPrefabs;
    public PooledEffect[] effectPrefabs;

    private readonly List<ABonus> bonuses = new List<ABonus>();
    private readonly List<PooledEffect> effects = new List<PooledEffect>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A clip of the sound: the given variant, or a random one. Null when the pool has no such
    /// sound, which is logged for a required one.
    /// </summary>
    public AudioClip getSound(string soundName, bool required = false, int variant = -1)
    {
        Sound sound = Array.Find(sounds, s => s.name == soundName);
        if (sound == null || sound.clips.Length == 0)
        {
            if (required)
                Debug.LogWarning("The pool has no sound " + soundName);
            return null;
        }
        return sound.clips[variant >= 0 ? variant : Random.Range(0, sound.clips.Length)];
    }

    /// <summary>
    /// A bonus of that name, hidden ones first; null when the pool has no such bonus.
    /// </summary>
    public ABonus spawnBonus(string bonusName)
    {
        bonuses.RemoveAll(b => b == null);
        ABonus bonus = bonuses.Find(b => b.name == bonusName && !b.gameObject.activeSelf);
        if (bonus != null)
            return bonus;
        ABonus prefab = Array.Find(bonusPrefabs, b => b.name == bonusName);
        if (prefab == null)
            return null;
        bonus = (ABonus)Instantiate(prefab);
        bonus.name = bonusName;
        bonuses.Add(bonus);
        return bonus;
    }

    /// <summary>
    /// An effect of that name, finished ones first; null when the pool has no such effect. It
    /// shows when it is played.
    /// </summary>
    public PooledEffect spawnEffect(string effectName)
    {
        effects.RemoveAll(e => e == null);
        PooledEffect effect = effects.Find(e => e.name == effectName && !e.gameObject.activeSelf);
        if (effect != null)
            return effect;
        PooledEffect prefab = Array.Find(effectPrefabs, e => e.name == effectName);
        if (prefab == null)
            return null;
        effect = (PooledEffect)Instantiate(prefab);
        effect.name = effectName;
        effect.gameObject.SetActive(false);
        effects.Add(effect);
        return effect;
    }
}

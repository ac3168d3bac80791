using UnityEngine;

/// <summary>
/// A projectile's trail (TrailRendererTrail, ParticleEmitterTrail): the trail prefab's component that
/// Projectile, Duplicator and ProjectileCustomisationApplicator drive.
/// </summary>
public interface ITrail
{
    void OnProjectileReset(Projectile p);

    void OnProjectileLaunched(Projectile p);

    void SetTrailHidden(bool isHidden);

    GameObject GetGameObject();

    void OverrideSortingOrder(int newOrder);

    void ClearTrail();
}

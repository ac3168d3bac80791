/*
 * Draws a jittered beam with a LineRenderer along the object's up axis, or down when invertBeam is
 * set. The beam ends at the first solid obstacle and destroys any projectile it crosses. Each
 * frame while IsOn, UpdateLength raycasts to set the vertex count and hit point, and then
 * RenderLaser places the vertices. A message on triggerTag switches the beam off, and the death
 * reset restores isActiveOnStart.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Laser : Receiver, Level.ResettableOnProjectileDeath {
    private const int PLACEABLE_LAYER = 10;
    private const int DEBRIS_LAYER = 9;
    
    [SerializeField]
    private string triggerTag;

    [SerializeField]
    private bool invertBeam;
    
    private LineRenderer lineRenderer;
    private ParticleSystem endEffect;
    
    /// <summary>
    /// Vertex count of the line: roughly one vertex per world unit of beam, plus two.
    /// </summary>
    private int length;
    private Vector2 hitPoint;
    
    public float width = 0.3f;
    public float noise = 1;
    public float maxLength = 50;
    public Color color = Color.red;

    [SerializeField]
    private bool isActiveOnStart = true;

    void Level.ResettableOnProjectileDeath.Reset() {
        IsOn = isActiveOnStart;
    }

    public bool IsOn {
        get;
        set;
    }

    private void Awake() {
        lineRenderer = GetComponent<LineRenderer>();
    }
    
    void Start() {
        lineRenderer.SetWidth(width, width);
        endEffect = GetComponentInChildren<ParticleSystem>();

        ((Level.ResettableOnProjectileDeath)this).Reset();

        if (triggerTag != null && triggerTag.Length > 0) {
            NotificationSystem.RegisterReceiver(this, triggerTag);
        }
    }

    private void OnDestroy() {
        if (triggerTag != null && triggerTag.Length > 0) {
            NotificationSystem.UnregisterReceiver(this, triggerTag);
        }
    }
    
    void Update() {
        if (IsOn) {
            lineRenderer.enabled = true;
            RenderLaser();
        } else {
            lineRenderer.enabled = false;
            if (endEffect && endEffect.isPlaying) {
                endEffect.Stop();
            }
        }
    }

    void RenderLaser() {
        UpdateLength();
        lineRenderer.SetColors (color, color);
        lineRenderer.SetPosition(0, transform.position);
        
        Vector3 pos = transform.position;
        
        Vector3 direction = GetForwardVector();
        // Vertex 0 sits at the origin and the last vertex sits exactly on hitPoint. The vertices
        // between are one unit apart along the beam, each offset on both axes by a random amount
        // up to noise.
        for (int i = 1; i < length; i++) {
            if (i < length - 1) {
                pos.x = transform.position.x + i * direction.x + UnityEngine.Random.Range(-noise, noise);
                pos.y = transform.position.y + i * direction.y + UnityEngine.Random.Range(-noise, noise);
            } else {
                pos.x = hitPoint.x;
                pos.y = hitPoint.y;
            }

            lineRenderer.SetPosition(i, pos);
        }
    }

    private Vector2 GetForwardVector() {
        Vector3 direction = transform.rotation * (invertBeam ? Vector3.down : Vector3.up);
        return direction;
    }
    
    void UpdateLength() {
        Vector2 direction = GetForwardVector();
        
        RaycastHit2D[] hits;
        int debrisLayerMask = 1 << DEBRIS_LAYER;
        int placeableLayerMask = 1 << PLACEABLE_LAYER;

        // The inverted mask makes the raycast ignore the debris and placeable layers and hit
        // everything else.
        int layerMask = debrisLayerMask | placeableLayerMask;

        hits = Physics2D.RaycastAll(transform.position, direction, maxLength, ~layerMask);
        
        // The first hit in the array that is neither a trigger nor a projectile ends the beam.
        // Projectiles on the way are destroyed and passed through.
        foreach (RaycastHit2D hit in hits) {
            
            // Ignore trigger objects
            if (hit.collider.isTrigger) {
                continue;
            }

            if (hit.collider.tag == "Player") {
                Projectile projectile = hit.collider.gameObject.GetComponent<Projectile>();
                if (projectile) {
                    projectile.DestroyProjectile(true, true);
                    continue;
                }
            }

            // An obstacle 3.4 units away gives RoundToInt(3.4) + 2 = 5 vertices: the origin, three
            // jittered points and the hit point.
            length = Mathf.RoundToInt(hit.distance) + 2;
            if (endEffect) {
                endEffect.transform.position = hit.point;
                if (!endEffect.isPlaying) {
                    endEffect.Play();
                }
            }

            lineRenderer.SetVertexCount(length);
            hitPoint = hit.point;
            return;
        }

        if (endEffect && endEffect.isPlaying) {
            endEffect.Stop();
        }

        // Without a hit the line has maxLength vertices and its last vertex at the beam's full
        // length.
        hitPoint = (Vector2)transform.position + direction * maxLength;
        // Casting drops any fraction, so a maxLength of 50.7 gives 50 vertices.
        length = (int) maxLength;
        lineRenderer.SetVertexCount(length);
        return;
    }

    public override void OnMessageReceived(Message m) {
        // Any received message turns the beam off; the message tag is not checked.
        IsOn = false;
    }

    public override void SetTag(string newTag) {
        Debug.LogError("Laser does not support dynamic tag setting.");
    }

    public override string GetTag() {
        return triggerTag;
    }
}

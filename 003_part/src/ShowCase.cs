/*
 * Leaves a trail of tinted sprites behind the object in game scenes. Each time the object is at
 * least 0.3 units from the last mark, a sprite is spawned at its position and rotated toward the
 * travel direction. A DOTween sequence then fades the sprite and destroys it.
 */
using System.Collections.Generic;
using System.Runtime;
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;

public class ShowCase : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (rigidbody == null)
        {
            rigidbody = transform.GetComponent<Rigidbody>();
        }
        if (lastPos != transform.position)
        {
            // A zero lastPos means nothing has been recorded yet, so the first move only stores
            // the position. An object sitting exactly at the origin also looks unrecorded.
            if (lastPos == Vector3.zero)
            {
                lastPos = transform.position;
                return;
            }

            // lastPos is not updated on this early return, so small steps add up. For example, 0.1
            // units per frame places a mark every third frame.
            if (Vector3.Distance(lastPos, transform.position) < 0.3f)
            {
                return;
            }


            GameObject o = new GameObject();
            var sprite = o.AddComponent<SpriteRenderer>();
            sprite.sprite = texture;
            Vector3 direction = Vector3.zero;
            
            direction = (transform.position  - lastPos).normalized;
            var ang = GameUtils.AngleAroundAxis(new Vector3(0,1,0), direction, new Vector3(0,0,1));
            var targetPosition = transform.position;
            targetPosition.z = targetPosition.z + 0.165f;
            o.transform.position = targetPosition;
            var rot = o.transform.rotation;
            rot.eulerAngles = new Vector3(rot.eulerAngles.x,rot.eulerAngles.y,rot.eulerAngles.z + ang);
            o.transform.rotation = rot;
            o.transform.localScale = Vector3.one * 0.6f;
            sprite.color = new Color(1, 0.92941177f, 0.49411765f,0.9372549f);
            // The mark stays fully visible for 5 seconds, fades its alpha to 0 over 0.3 seconds,
            // and is then destroyed, about 5.3 seconds in all.
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(5f);
            sequence.Append(DOTween.To(() => sprite.color, x => sprite.color = x, new Color(1, 0.92941177f, 0.49411765f,0), 0.3f));
            sequence.AppendCallback(() =>
            {
                Object.Destroy(o);
            });
            sequence.Play();
            gameObjects.Add(o);
            lastPos = transform.position;
        }
        
    }
    
    public Sprite texture;
    
    private Rigidbody rigidbody;

    private List<GameObject> gameObjects = new List<GameObject>();
    
    private Vector3 lastPos = Vector3.zero;
}

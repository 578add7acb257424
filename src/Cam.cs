/*
 * Follows the player with a dead zone. Each physics step, DeltaPos trims the offset to the player
 * by the borders margin and clamps it so the camera stays inside the static bounds that SetBorders
 * fills. The camera then moves by that delta, scaled by speed and frame time.
 */
using Alchemy;
using UnityEngine;

public class Cam : MonoBehaviour
{
    private Player player;
    public  static  float   minHeight = -100;
    public  static  float   maxHeight =  100;
    public  static  float   minLeft = -100;
    public  static  float   maxRight =  100;
    public Vector4 borders = Vector4.one;
    public float speed = 5;

    private void Start()
    {
        Utils.SetObject(out player);
    }

    private Vector2 DeltaPos(Vector2 delta)
    {
        // With borders.x 1, an offset of 3 becomes 2 and -3 becomes -2, while any offset within ±1
        // gives no motion on that axis.
        if (Mathf.Abs(delta.x) - borders.x > 0)
            delta.x += delta.x < 0 ? borders.x : -borders.x;
        else
            delta.x = 0;

        if (transform.position.x + delta.x < minLeft)
            delta.x = minLeft - transform.position.x;
        else if (transform.position.x + delta.x > maxRight)
            delta.x = maxRight - transform.position.x;

        if (Mathf.Abs(delta.y) - borders.y > 0)
            delta.y += delta.y < 0 ? borders.y : -borders.y;
        else
            delta.y = 0;

        if (transform.position.y + delta.y < minHeight)
            delta.y = minHeight - transform.position.y;
        else if (transform.position.y + delta.y > maxHeight)
            delta.y = maxHeight - transform.position.y;

        return delta;
    }

    public static void SetBorders(float _minLeft, float _maxRight, float _minHeight, float _maxHeight)
    {
        minLeft = _minLeft;
        maxRight = _maxRight;
        minHeight = _minHeight;
        maxHeight = _maxHeight;

        // Inverted bounds collapse to their midpoint. For example, left 10 and right 4 both become
        // 7, which pins the camera on that axis.
        if (minLeft > maxRight)
            minLeft = maxRight = (minLeft + maxRight) / 2;
        if (minHeight > maxHeight)
            minHeight = maxHeight = (minHeight + maxHeight) / 2;
    }

    private void FixedUpdate()
    {
        transform.Translate(DeltaPos(player.transform.position - transform.position) * Time.deltaTime * speed);
    }
}

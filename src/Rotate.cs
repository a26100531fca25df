/*
 * Spins the object about its y axis at 100 degrees per second of scaled time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    private Vector3 angle;   

    void Start () {
        angle = transform.eulerAngles;
    }

    void Update () {
        angle.y += Time.deltaTime * 100f;
        transform.eulerAngles = angle; //方向设为 angle
    }
}

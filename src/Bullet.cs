using UnityEngine;

public class Bullet : MonoBehaviour {
    private float startTime = 0;

    // Use this for initialization
    void Start() {
        startTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update() {
        // Lifetime uses real time, so it still expires after 2 seconds while paused, though
        // movement stops with deltaTime.
        if (Time.realtimeSinceStartup - startTime < 2f)
            transform.Translate(new Vector3(0, 0, 1) * 0.8f * Time.deltaTime);
        else {
            Destroy(gameObject);
        }
    }
}

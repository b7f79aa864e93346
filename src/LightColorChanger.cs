/*
 * Cycles the attached light's colour along _gradient, sweeping 0 to 1 and back every 2 ×
 * _color_change_time seconds.
 */
using UnityEngine;

public class LightColorChanger : MonoBehaviour {

	public float _color_change_time = 5f;
    public Gradient _gradient;
    protected Light  _light;

    private void Start()
    {
        _light = GetComponent<Light>();
    }

    // Update is called once per frame
    private void Update()
    {
		float t = Mathf.PingPong(Time.time/_color_change_time, 1);
        _light.color = _gradient.Evaluate(t);
    }
}

using UnityEngine;

/// <summary>
/// Turns an object round a circle. Init gives the circle and the object's place on it; from then
/// on the angle advances at angleVelocity (radians per second), so several objects started
/// together keep their spacing. Play puts the object on the circle and keeps it there, turning.
/// </summary>
public class EnterRotation : MonoBehaviour
{
    private float m_angle;
    private float m_angleVelocity;
    private Vector3 m_center;
    private float m_radius;
    private bool m_isPlaying;

    public void Init(float startAngle, float angleVelocity, Vector3 center, float radius)
    {
        m_angle = startAngle;
        m_angleVelocity = angleVelocity;
        m_center = center;
        m_radius = radius;
    }

    public void Play()
    {
        m_isPlaying = true;
        Place();
    }

    void Update()
    {
        m_angle += m_angleVelocity * Time.deltaTime;
        if (m_isPlaying)
        {
            Place();
        }
    }

    private void Place()
    {
        transform.position = new Vector3(m_center.x + m_radius * Mathf.Cos(m_angle), m_center.y + m_radius * Mathf.Sin(m_angle), m_center.z);
    }
}

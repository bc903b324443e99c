/*
 * Spins this GameObject about its vertical axis by a fixed step every frame, wrapping the angle
 * back to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class rotation : MonoBehaviour
{
    [SerializeField]
    float m_speed;
    private float m_value;

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // The step is applied per frame without time scaling, so spin rate follows frame rate.
        m_value += m_speed;

        // Wraps to 0 rather than subtracting 360, so with speed 7 an angle of 357 becomes 364,
        // then 0.
        if(m_value>=360)
        {
            m_value = 0;
        }
        this.gameObject.transform.rotation = Quaternion.Euler(
            new Vector3(0, m_value, 0)
            );
    }
}

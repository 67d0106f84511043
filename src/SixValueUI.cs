using UnityEngine;

/// <summary>
/// Places one radar vertex along PosInOne, scaled by a value from 0 to 1.
/// </summary>
public class SixValueUI : MonoBehaviour
{
    public Vector3 PosInOne;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetValue(float value) {
        // Exactly zero becomes 0.1 so the vertex never collapses onto the centre. Values above 1
        // are clamped to 1, while negative values pass through unchanged.
        if (value == 0)
        {
            value = 0.1f;
        }
        else if (value >=1) {
            value = 1;
        }
        transform.localPosition = PosInOne * value;
    }
}

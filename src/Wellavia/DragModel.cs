using UnityEngine;

namespace Wellavia
{
    /// <summary>
    /// 拖动旋转模型：在挂载物体上左右拖动时绕 Y 轴转动 DragedModel。
    /// </summary>
    public class DragModel : MonoBehaviour
    {
        public GameObject DragedModel;

        /// <summary>Degrees turned per pixel dragged.</summary>
        public float RotateSpeed = 0.5f;

        /// <summary>NGUI drag message: a drag to the right turns the model to the left.</summary>
        void OnDrag(Vector2 delta)
        {
            var angles = DragedModel.transform.localEulerAngles;
            DragedModel.transform.localEulerAngles = new Vector3(angles.x, angles.y - delta.x * RotateSpeed, angles.z);
        }
    }
}

/*
 * Handles two-finger pinches by moving the object along its local Z axis instead of scaling it.
 * Update tracks both touch positions, and IsEnlarge compares the finger spacing before and after
 * each move. The object's z steps at 20 units per second, down for spreading and up for pinching,
 * clamped to 22–88. SetNewPos writes the new position back into srcPos, so successive steps
 * accumulate. SetNewScale clamps a scale to between 0.3 and 2 times the starting scale.
 */
using UnityEngine;

public class ModelScaleOp : MonoBehaviour
{
    private Vector2 oldPos1;
    private Vector2 oldPos2;
    private Vector2 newPos1;
    private Vector2 newPos2;
    private Vector3 oldScale;
    private Vector3 newScale;
    private Vector3 srcPos;
    private Vector3 descPos;
    /// <summary>
    /// SetNewScale's bounds are multiples of the scale captured in Start.
    /// </summary>
    private const float minScale = 0.3f;
    private const float maxScale = 2f;
    private const float stepScale = 1.025f;

    private const float minZ = 22; //Z轴方向的位移
    private const float maxZ = 88;
    private const float stepZ = 20;

    // Use this for initialization
    void Start()
    {
        if (this.GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
        oldScale = transform.localScale;
        // srcPos is the running position that each pinch step starts from.
        srcPos = transform.localPosition;
    }

    private float m_length = 0f;
    private float m_targetDistance = 55;

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKey && Input.touchCount > 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                oldPos1 = Input.GetTouch(0).position;
            }

            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                oldPos2 = Input.GetTouch(1).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                newPos1 = Input.GetTouch(0).position;
                newPos2 = Input.GetTouch(1).position;
                // oldPos1/oldPos2 hold the previous move's touches, or where the fingers went down.
                if (IsEnlarge(oldPos1, oldPos2, newPos1, newPos2))
                {
                    // Example: z 55 with a 0.02 s frame becomes 54.6 when spreading and 55.4 when
                    // pinching.
                    m_targetDistance = srcPos.z - Time.deltaTime * stepZ;//变大
                }
                else
                {
                    m_targetDistance = srcPos.z + Time.deltaTime * stepZ;//变小
                }
                // Keeps z within 22..88 however long the pinch lasts.
                m_targetDistance = Mathf.Clamp(m_targetDistance, minZ, maxZ);
                SetNewPos(new Vector3(srcPos.x, srcPos.y, m_targetDistance));
                // These positions become the baseline for the next move.
                oldPos1 = newPos1;
                oldPos2 = newPos2;
            }
        }
    }
    //判断双指滑动是变大还是变小
    private bool IsEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数用于计算两个触摸点之间的距离，原理是已知两点算直角边，然后求斜边距离
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        // m_length keeps the absolute change in finger spacing.
        m_length = Mathf.Abs(leng1 - leng2);
        //判断第二个触摸点与第一个的距离是否大于第一个
        if (leng1 < leng2)
        {
            //双指在滑动的时候，两指间的距离越来越大则表示是变大即放大图片
            return true;
        }
        // Equal spacing counts as not enlarging, so the object moves as it does for a pinch.
        return false;
    }

    private void SetNewScale(Vector3 nScale)
    {
        // Only the x component is compared, and a clamp replaces the whole vector. For example,
        // with a start scale of (1,1,1), an x of 2.5 becomes (2,2,2).
        if (nScale.x > oldScale.x * maxScale)
        {
            nScale = oldScale * maxScale;
        }
        if (nScale.x < oldScale.x * minScale)
        {
            nScale = oldScale * minScale;
        }
        transform.localScale = nScale;
    }

    private void SetNewPos(Vector3 pos)
    {
        transform.localPosition = pos;
        srcPos = pos;
    }
}

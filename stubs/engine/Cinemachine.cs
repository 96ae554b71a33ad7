// Stand-in for Cinemachine: the virtual camera only holds its Follow target, as nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
    }
}

/*
 * Empty component whose only job is to host coroutines that EnumeratorManager starts.
 */
using UnityEngine;

namespace GalriLor
{
public class EnumeratorMono : MonoBehaviour
{
}
}

// Stand-in for Ultimate Fracturing's FracturedObject: only the type (a parameter of FracturedChunk.OnCreateFromFracturedObject); no fracturing.
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
}

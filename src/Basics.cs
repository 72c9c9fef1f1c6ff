using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
	public Transform cubeA, cubeB;

    /// <summary>
    /// Both cubes move by (-2, 2, 0) from their start and back forever; cube B uses the generic
    /// getter and setter tween.
    /// </summary>
    void Start() {
		// Global options: no recycling, safe mode on, log errors only
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Cube A
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
             .SetRelative().SetLoops(-1, LoopType.Yoyo);
        // Cube B
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
               .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}

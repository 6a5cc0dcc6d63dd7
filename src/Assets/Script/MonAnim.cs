/*
 * Drives a monster's Animator through its integer "state" parameter and times the return to state
 * 0. Happy and hit go back after their delays, while lose stays because it cancels the pending
 * return.
 */
using UnityEngine;

// クラス名は自由 MonoBehaviourはそのままで
public class MonAnim : MonoBehaviour
                       {
  //Animatorがいろんなモーションを管理しているので用意
  Animator anim;
  //ハッピーのモーションが何秒続くか
  public float happyTime = 1.0f;
  public float hitTime = 1.0f;

  void Awake () {
    // Expects a child named "Root" that carries the Animator.
    anim = transform.Find ("Root").GetComponent<Animator> ();
  }

  public void PlayHappy ()
  {
    SetState (1);
    BackToIdle (happyTime);
  }

  public void PlayHit ()
  {
    SetState (2);
    BackToIdle (hitTime);
  }

  public void PlayLose ()
  {
    CancelInvoke ("PlayIdle");
    SetState (2);
  }

  void BackToIdle (float delay)
  {
    // Cancelling first keeps only the latest timer, so a hit during a happy motion returns to idle
    // hitTime after the hit.
    CancelInvoke ("PlayIdle");
    Invoke ("PlayIdle", delay);
  }

  void PlayIdle ()
  {
    SetState (0);
  }

  //ステートをAnimatorに伝える
  void SetState (int state)
  {
    anim.SetInteger ("state", state);
  }
}

/*
 * Trigger volume that returns any entering object carrying a SpellMovable or Projectile component
 * to the PoolBoss pool; other colliders pass untouched.
 */
using UnityEngine;

public class GameBorder : MonoBehaviour
{

  public GameBorder()
  {
  }

  private void OnTriggerEnter(Collider collider)
  {
    if (collider.GetComponent<SpellMovable>() != null)
    {
      PoolBoss.Despawn(collider.transform);
    }
    else if (collider.GetComponent<Projectile>() != null)
    {
      PoolBoss.Despawn(collider.transform);
    }
  }
}

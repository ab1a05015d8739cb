/*
 * Makes a MapObject act as a blocking barrier. Locking enables its collider and shows its
 * renderer, and unlocking disables and hides both, each after the base lock state changes.
 */
namespace ObmeRix
{
    public class SectionDoor : MapObject
    {
        public override void Lock()
        {
            base.Lock();

            if (_boxCollider2D != null)
            {
                _boxCollider2D.enabled = true;
            }

            if (_renderer != null)
            {
                _renderer.SetActive(true);
            }
        }

        public override void Unlock()
        {
            base.Unlock();

            if (_boxCollider2D != null)
            {
                _boxCollider2D.enabled = false;
            }

            if (_renderer != null)
            {
                _renderer.SetActive(false);
            }
        }
    }
}

/*
 * A work building whose only addition is wiring its exit button to Exit after the base startup.
 */
namespace Buildings
{
    public class TechStartup : WorkBuilding
    {
        private void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            base.Start();
            _exitButton.onClick.AddListener(Exit);
        }
    }
}

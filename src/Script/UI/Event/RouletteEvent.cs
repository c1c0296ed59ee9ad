using Script.UI.Base;
using Script.UI.Roulette;
using UnityEngine;

namespace Script.UI.Event
{
    /// <summary>
    /// The roulette machine in town: reaching it opens the roulette screen, whose window finds the
    /// machine's camera, wheel and effects through this object's container.
    /// </summary>
    public class RouletteEvent : UIShowEventBase
    {
        [SerializeField]
        private Script.UI.UIContainer.UIContainer uiContainer = new Script.UI.UIContainer.UIContainer();

        public Script.UI.UIContainer.UIContainer GetUIContainer
        {
            get { return uiContainer; }
        }

        protected override void Awake()
        {
            onTouched = openRoulette;
        }

        protected override void Update()
        {
            if (eventStart && UIManagerSingleton<RouletteUIManager>.IsCreated == false)
                eventStart = false;
            base.Update();
        }

        private void openRoulette()
        {
            if (eventStart)
                return;
            eventStart = true;
            UIManagerBase<RouletteUIManager>.CreateUI(null);
        }
    }
}

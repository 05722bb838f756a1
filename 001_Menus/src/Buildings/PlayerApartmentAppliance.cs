/*
 * Holds inspector-set data for one apartment appliance: its item, an alternative item and
 * position, and three hide flags. Each value is exposed as a read-only property, and the class has
 * no behaviour of its own.
 */
using Items;
using UnityEngine;

namespace Buildings
{
    public class PlayerApartmentAppliance : MonoBehaviour
    {
        [SerializeField] private ApartmentItem _type;
        [SerializeField] private ApartmentItem _alternativeItem;
        [SerializeField] private Vector2 _alternativePosition;
        [SerializeField] private bool _hiddenIfAlternative;
        [SerializeField] private bool _hideIfShitty;
        [SerializeField] private bool _hideIfFancy;
        public ApartmentItem Type => _type;
        public Vector2 AlternativePosition => _alternativePosition;
        public ApartmentItem AlternativeItem => _alternativeItem;
        public bool HiddenIfAlternative => _hiddenIfAlternative;
        public bool HideIfShitty => _hideIfShitty;
        public bool HideIfFancy => _hideIfFancy;
    }
}

/*
 * Base component that registers in UIBuilderMgr under its runtime type name on Awake. On Start it
 * runs firstInit, and Init calls made later with false run againInit.
 */
using RennoTro;
using UnityEngine;

namespace RennoTro
{
    public class UIBuilder : MonoBehaviour
    {
        protected bool _firstInit = true;

        private void Awake()
        {
            UIBuilderMgr.AddUIBuilder(this.GetType().ToString(), this);
        }

        // Use this for initialization
        private void Start()
        {
            _firstInit = Init(_firstInit);
        }

        /// <summary>
        /// The parameter shadows the field. Callers must store the returned false back, as Start
        /// does.
        /// </summary>
        public bool Init(bool _firstInit)
        {
            if (_firstInit)
            {
                CLog.LogWarning("UIBuilder FirstInit");

                firstInit();
                _firstInit = false;
            }
            else
            {
                againInit();
            }

            return _firstInit;
        }

        public virtual void firstInit()
        {
        }

        public virtual void againInit()
        {
        }
    }

}

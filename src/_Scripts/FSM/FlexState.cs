using System;
using UnityEngine;

namespace FSM
{
	/// <summary>
	/// Flex state, each state should be a subclass of this.
	/// </summary>
    public abstract class FlexState<T> : IDisposable where T : FSMContext
    {

        /// <summary>
        /// Gets the state identifier.
        /// </summary>
        /// <value>The state identifier.</value>
        public Enum StateId {
            get;
            protected set;
        }

        #region IFlexState implementation
        /// <summary>
        /// Sets the fsm.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetFSM(FlexFSM<T> value) {
            fsm = value;
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="stateId">State identifier.</param>
        public void ChangeState(Enum stateId) {
            // Throws NullReferenceException if SetFSM was never called or Dispose has already run,
            // because fsm is null then.
            fsm.ChangeState(stateId);
        }

        /// <summary>
        /// Configure the specified state identifier.
        /// </summary>
        /// <param name="stateId">State identifier.</param>
        public virtual void Configure(Enum stateId) {
            // StateId stays null until Configure is called, so set it before the state is used by
            // its id.
            StateId = stateId;
        }

        /// <summary>
        /// The callback called when entering this state.
        /// </summary>
        public virtual void OnEnter() {}

        /// <summary>
        /// The callback called when exiting this state.
        /// </summary>
        public virtual void OnExit() {}

        /// <summary>
        /// The callback called when FSM will update.
        /// </summary>
        /// <param name="passeTime">Passe time.</param>
        public virtual void OnUpdate(float passeTime) {}

        /// <summary>
        /// Unregister the resource;
        /// </summary>
        public virtual void Dispose() {
            // After this, ChangeState throws until SetFSM is called again.
            fsm = null;
        }

        #endregion

        protected FlexFSM<T> fsm;
    }
}

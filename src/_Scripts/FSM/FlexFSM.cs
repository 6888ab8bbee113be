using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

namespace FSM
{
    /// <summary>
    /// States are keyed by enum values and one is current at a time. Update does work only while
    /// IsActive.
    /// </summary>
    public class FlexFSM<T> : IDisposable where T : FSMContext
    {
        public FlexFSM(T ctx) {
            // Keys are boxed enums. Equal numbers from different enum types are different keys.
            states = new Dictionary<Enum, FlexState<T>>();
            Context = ctx;
		}

        /// <summary>
        /// Gets the state of the current.
        /// </summary>
        /// <value>The state of the current.</value>
        public FlexState<T> CurrentState {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
		public T Context {
			get;
			protected set;
		}

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:FSM.FlexFSM`1"/> is active.
        /// Or stay still.
        /// </summary>
        /// <value><c>true</c> if is active; otherwise, <c>false</c>.</value>
		public bool IsActive {
			get;
			set;
		}

        /// <summary>
        /// Adds the state.
        /// </summary>
        /// <returns>The state.</returns>
        /// <param name="state">State.</param>
        public FlexFSM<T> AddState(Enum stateId, FlexState<T> state) {
            // A duplicate id throws before the state is touched.
            if (states.ContainsKey(stateId)) {
                throw new ArgumentException( string.Format( "State '{0}' has already added!", stateId.ToString() ) );
            }
            state.SetFSM(this);
            state.Configure(stateId);
            states.Add(stateId, state);

            // Returns this so AddState calls can be chained.
            return this;
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="stateId">State identifier.</param>
        public void ChangeState(Enum stateId) {
            // An unknown id is ignored and the current state stays.
            if (states.ContainsKey(stateId)) {
                ChangeState(states[stateId]);
            }
        }

        void ChangeState(FlexState<T> state) {
            // The old state exits before the new one enters. Changing to the current state exits
            // and re-enters it.
            if (CurrentState != null) {
                CurrentState.OnExit ();
            }
            CurrentState = state;
            CurrentState.OnEnter ();
        }

        /// <summary>
        /// The adavance of the FSM. Should be called after FSM was initialized.
        /// If not, unexpected exception may be caused.
        /// </summary>
        /// <param name="passedTime">Passed time.</param>
        public void Update(float passedTime) {
            if (IsActive) {
                // Throws if IsActive is set before any ChangeState, since CurrentState is still
                // null.
                CurrentState.OnUpdate (passedTime);
            }
        }

        /// <summary>
        /// Determines whether this instance is current state the specified state.
        /// </summary>
        /// <returns><c>true</c> if this instance is current state the specified state; otherwise, <c>false</c>.</returns>
        /// <param name="state">State.</param>
        public bool IsCurrentState(FlexState<T> state) {
            // Compares references, not state ids.
            return IsSameState (CurrentState, state);
        }

        /// <summary>
        /// Determines whether this instance is current state the specified stateId.
        /// </summary>
        /// <returns><c>true</c> if this instance is current state the specified stateId; otherwise, <c>false</c>.</returns>
        /// <param name="stateId">State identifier.</param>
        public bool IsCurrentState(Enum stateId) {
            return CurrentState != null && CurrentState.StateId.Equals(stateId);
        }

        #region IDisposable implementation
        /// <summary>
        /// Turn off the FSM.
        /// </summary>
        public void Dispose() {
			// Disposes the states without calling OnExit on the current one. states becomes null,
			// so later AddState, ChangeState or a second Dispose throws.
			IsActive = false;
			foreach( var keyValue in states ) {
				keyValue.Value.Dispose();
			}
            states.Clear();
            states = null;
            CurrentState = null;
			Context = null;
		}
        #endregion

		static bool IsSameState(FlexState<T> a, FlexState<T> b) {
			return object.ReferenceEquals (a, b);
		}

        Dictionary<Enum, FlexState<T>> states;
    }
}

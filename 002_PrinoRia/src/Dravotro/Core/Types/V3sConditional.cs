/*
 * Caches a value built by the init delegate and rebuilds it once
 * V3sCore.ScopeTreeManager.ChangeCount exceeds the count recorded at the last SetValue, or after
 * Clear. SetValue replaces a null with the default delegate's result and records the count under
 * _lock. Value makes its check under that lock, while ValueUnguarded makes the same check without
 * it.
 */
using System;
using Dravotro.Common;

namespace Dravotro.Core.Types {
    public class V3sConditional<T> {
        public T Value {
            get {
                lock (_lock) {
                    bool changed = V3sCore.ScopeTreeManager.ChangeCount > _changeCount;
                    if (HasValue && !changed) {
                        return _value;
                    }
                }
                // The init delegate runs outside the lock, so concurrent readers may each call it,
                // and the last SetValue wins.
                SetValue(_init.Invoke());
                return _value;
            }
        }
        public T ValueUnguarded {
            get {
                bool changed = V3sCore.ScopeTreeManager.ChangeCount > _changeCount;
                if (HasValue && !changed) {
                    return _value;
                }
                T _newVal = _init.Invoke();
                SetValue(_newVal);
                return _value;
            }
        }
        public T Default {
            get {
                return _default();
            }
        }
        public bool HasValue { get; private set; }
        private object _lock = new object();
        private T _value;
        private int _changeCount = -1;
        private Func<T> _init;
        private Func<T> _default;

        public V3sConditional(Func<T> init, Func<T> def) {
            // A null init yields default(T); for a reference type, SetValue then stores the
            // default delegate's result instead.
            _init = init ?? (() => default(T));
            _default = def ?? (() => default(T));
            HasValue = false;
        }
        public void Clear() {
            HasValue = false;
        }
        public void SetValue(T value) {
            lock (_lock) {
                if (value == null) {
                    _value = _default();
                } else {
                    _value = value;
                }
                _changeCount = V3sCore.ScopeTreeManager.ChangeCount;
                HasValue = true;
            }
        }
    }
}

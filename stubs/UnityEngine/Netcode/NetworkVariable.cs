// Stand-in for the networking library's synchronised value: in one process, setting Value raises
// OnValueChanged(previous, current) when it changes.
using System.Collections.Generic;

namespace Unity.Netcode
{
    public class NetworkVariable<T>
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);

        public OnValueChangedDelegate OnValueChanged;

        T current;

        public NetworkVariable(T value = default) => current = value;

        public T Value
        {
            get { return current; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(current, value)) return;
                T previous = current;
                current = value;
                OnValueChanged?.Invoke(previous, value);
            }
        }
    }
}

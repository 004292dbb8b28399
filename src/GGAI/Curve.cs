using GGUtil.Misc;

namespace GGAI
{
	/// <summary>
	/// Up to 16 keys of time and value, added in rising time. Linear between two keys; outside them
	/// it gives the first or last key's value.
	/// </summary>
	public struct Curve
	{
		private ValueTypeList16<float> _times;
		private ValueTypeList16<float> _values;

		public void AddKey(float time, float value)
		{
			_times.Add(time);
			_values.Add(value);
		}

		public float Evaluate(float time)
		{
			if (time <= _times[0])
				return _values[0];

			for (var i = 1; i < _times.Count; ++i)
			{
				if (time < _times[i])
				{
					var t = (time - _times[i - 1]) / (_times[i] - _times[i - 1]);
					return _values[i - 1] + (_values[i] - _values[i - 1]) * t;
				}
			}

			return _values[_times.Count - 1];
		}
	}
}

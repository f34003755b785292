/*
 * Every converter of the library, by the type it converts. Enum types get an EnumTypeConverter on
 * first request; Nullable types use the converter of their underlying type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Windows.UI;

internal static class ConverterRegistry
{
	private static readonly Dictionary<Type, IStandardValuesProvider> converters = new Dictionary<Type, IStandardValuesProvider>();

	static ConverterRegistry()
	{
		Register(new StringConverter());
		Register(new SByteConverter());
		Register(new SingleConverter());
		Register(new NumberListParser());
		Register(new DecimalConverter());
		Register(new DateTimeConverter());
		Register(new TimeSpanConverter());
		Register(new DurationConverter());
		Register(new PointConverter());
		Register(new RectConverter());
		Register(new SizeConverter());
		Register(new ThicknessConverter());
		Register(new PointCollectionConverter());
		Register(new DoubleCollectionConverter());
		Register(new RepeatBehaviorConverter());
		Register(new BindingDescriber());
		// Types without a converter class of their own use the base conversion.
		Register(new ValueConverter<bool>());
		Register(new ValueConverter<byte>());
		Register(new ValueConverter<char>());
		Register(new ValueConverter<short>());
		Register(new ValueConverter<ushort>());
		Register(new ValueConverter<int>());
		Register(new ValueConverter<uint>());
		Register(new ValueConverter<long>());
		Register(new ValueConverter<ulong>());
		Register(new ValueConverter<Color>());
	}

	private static void Register<T>(ValueConverter<T> converter)
	{
		converters[typeof(T)] = converter;
	}

	public static bool TryGetConverter(Type type, out IStandardValuesProvider converter)
	{
		if (type == null)
			throw new ArgumentNullException("type");
		type = Nullable.GetUnderlyingType(type) ?? type;
		lock (converters)
		{
			if (converters.TryGetValue(type, out converter))
				return true;
			if (type.GetTypeInfo().IsEnum)
			{
				converter = new EnumTypeConverter(type);
				converters.Add(type, converter);
				return true;
			}
		}
		return false;
	}
}

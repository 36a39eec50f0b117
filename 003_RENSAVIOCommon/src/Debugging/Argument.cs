/*
 * Describes one command-line switch and looks up its state through ProgramContext by Name only
 * when first asked. Each lookup (present, affirmative, negative, text value, integer value) runs
 * on first access and is kept in a nullable backing field, so later reads return that first answer
 * even if the program's arguments change. AsInt builds on Value by parsing it and bounding it by
 * MinValue and MaxValue, with DefaultValue as the fallback. Converting to string or calling
 * ToString yields the name, so an instance can stand wherever a switch name is expected.
 */
using System;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Util;
using static System.Int32;

namespace RENSAVIO.Common.Debugging
{
	/// <summary>
	/// Custom class representing debugging switches.
	/// </summary>
	public class Argument
	{
		/// <summary>
		/// Caches for the lazy properties, where null means not yet computed; a lookup that yields
		/// null is not kept, so it is repeated on each access.
		/// </summary>
		private int? _asInt;
		private bool? _isAffirmative;
		private bool? _isNegative;
		private bool? _isPresent;
		private string _value;

		/// <summary>
		/// Initializes a new instance of the <see cref="Argument"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="description">The description.</param>
		/// <param name="acceptsValue">The accepts value.</param>
		/// <param name="argType">Type of the argument.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="minValue">The minimum value.</param>
		/// <param name="maxValue">The maximum value.</param>
		/// <param name="requiresDebug">if set to <c>true</c> [requires debug].</param>
		public Argument(
			string name,
			string description,
			bool acceptsValue = default(bool),
			Type argType = null,
			object defaultValue = null,
			object minValue = null,
			object maxValue = null,
			bool requiresDebug = default(bool)
			)
		{
			AcceptsValue = acceptsValue;
			// With no type given, the switch is treated as text.
			ArgType = argType ?? typeof( string );
			DefaultValue = defaultValue;
			Description = description;
			MaxValue = maxValue;
			MinValue = minValue;
			Name = name;
			RequiresDebug = requiresDebug;
		}

		/// <summary>
		/// Gets a value indicating whether [accepts value].
		/// </summary>
		/// <value><c>true</c> if [accepts value]; otherwise, <c>false</c>.</value>
		public bool AcceptsValue { get; }

		/// <summary>
		/// Gets the type of the argument.
		/// </summary>
		/// <value>The type of the argument.</value>
		public Type ArgType { get; }

		/// <summary>
		/// Gets parsed <see cref="Value" /> argument as an integer.
		/// Falls back to <see cref="DefaultValue" /> if <see cref="Value" /> is not considered a number.
		/// </summary>
		/// <value>The parsed <see cref="int" />.</value>
		public int AsInt
		{
			get
			{
				// A cached number is returned without parsing Value again.
				if ( _asInt != null )
				{
					return _asInt.Value;
				}

				int result;

				// Int32.TryParse accepts only whole numbers in Int32 range, so a null value or
				// text such as "abc" or "2.5" fails and falls through to the default.
				if ( TryParse( Value, out result ) )
				{
					// A limit only counts when it is stored as a boxed int; any other or null
					// limit widens to the full Int32 range. With MinValue 1, MaxValue 10 and a
					// value of "25", the cached result is 10.
					_asInt = result.Clamp( ( MinValue as int? ) ?? int.MinValue, ( MaxValue as int? ) ?? int.MaxValue );
				}
				else
				{
					// The default is used only when it is a boxed int, and it is not passed
					// through Clamp.
					if ( DefaultValue is int )
					{
						_asInt = (int)DefaultValue;
					}
					else
					{
						_asInt = null;
					}
				}

				return _asInt.GetValueOrDefault();
			}
		}

		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public object DefaultValue { get; }

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is affirmative.
		/// </summary>
		/// <value><c>true</c> if this instance is affirmative; otherwise, <c>false</c>.</value>
		public bool IsAffirmative => _isAffirmative ?? ( _isAffirmative = ProgramContext.ArgumentIsAffirmative( Name ) ).Value;

		/// <summary>
		/// Gets a value indicating whether this instance is negative.
		/// </summary>
		/// <value><c>true</c> if this instance is negative; otherwise, <c>false</c>.</value>
		public bool IsNegative => _isNegative ?? ( _isNegative = ProgramContext.ArgumentIsNegative( Name ) ).Value;

		/// <summary>
		/// Gets a value indicating whether this instance is present.
		/// </summary>
		/// <value><c>true</c> if this instance is present; otherwise, <c>false</c>.</value>
		public bool IsPresent => _isPresent ?? ( _isPresent = ProgramContext.HasArgument( Name, false ) ).Value;

		/// <summary>
		/// Gets the maximum value.
		/// </summary>
		/// <value>The maximum value.</value>
		public object MaxValue { get; }

		/// <summary>
		/// Gets the minimum value.
		/// </summary>
		/// <value>The minimum value.</value>
		public object MinValue { get; }

		/// <summary>
		/// Gets the name of the switch.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="Argument"/> requires debug mode.
		/// </summary>
		/// <value>
		/// <c>true</c> if requires debug; otherwise, <c>false</c>.
		/// </value>
		public bool RequiresDebug { get; }

		/// <summary>
		/// Gets the <see cref="string"/> value.
		/// </summary>
		/// <value>The value.</value>
		public string Value => _value ?? ( _value = ProgramContext.GetArgumentValue( Name ) );

		/// <summary>
		/// Implicit conversion to string.
		/// </summary>
		/// <param name="a">An argument.</param>
		/// <returns>The conversion result.</returns>
		public static implicit operator string( Argument a )
		{
			// Lets an Argument be passed where a string switch name is expected; it reads a.Name,
			// so a must not be null.
			return a.Name;
		}

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Gives the same text as the implicit string conversion, so formatting shows the
			// switch name.
			return Name;
		}
	}
}

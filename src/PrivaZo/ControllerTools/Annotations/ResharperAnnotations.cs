#pragma warning disable 1591

namespace PrivaZo.ControllerTools.Annotations
{
  using System;

  /// <summary>
  /// Indicates that the value of the marked element could be <c>null</c> sometimes,
  /// so the check for <c>null</c> is necessary before its usage.
  /// </summary>
  /// <example><code>
  /// [CanBeNull] public object Test() { return null; }
  /// public void UseTest() {
  ///   var p = Test();
  ///   var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
                  AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class CanBeNullAttribute : Attribute { }

  /// <summary>
  /// Indicates that the value of the marked element could never be <c>null</c>.
  /// </summary>
  /// <example><code>
  /// [NotNull] public object Foo() {
  ///   return null; // Warning: Possible 'null' assignment
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
                  AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class NotNullAttribute : Attribute { }

  /// <summary>
  /// Indicates that the marked method builds string by format pattern and (optional) arguments.
  /// Parameter, which contains format string, should be given in constructor. The format string
  /// should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form.
  /// </summary>
  /// <example><code>
  /// [StringFormatMethod("message")]
  /// public void ShowError(string message, params object[] args) { /* do something */ }
  /// public void Foo() {
  ///   ShowError("Failed: {0}"); // Warning: Non-existing argument in format string
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public sealed class StringFormatMethodAttribute : Attribute
  {
    /// <summary>
    /// Specifies which parameter of an annotated method should be treated as format-string
    /// </summary>
    public StringFormatMethodAttribute(string formatParameterName)
    {
      // This stores the name of the parameter that carries the format string, not the format
      // string itself.
      FormatParameterName = formatParameterName;
    }

    /// <summary>
    /// The private setter fixes the value once the attribute is built, as with every property here.
    /// These classes carry no behaviour of their own. They only hold constructor values for code
    /// analysis to read.
    /// </summary>
    public string FormatParameterName { get; private set; }
  }

  /// <summary>
  /// Indicates that the marked parameter receives the name of one of the caller's parameters.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
  public sealed class InvokerParameterNameAttribute : Attribute { }

  /// <summary>
  /// Describes the dependency between the inputs and the output of the marked method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
  public sealed class ContractAnnotationAttribute : Attribute
  {
    /// <summary>
    /// The single-argument form leaves ForceFullStates false.
    /// </summary>
    public ContractAnnotationAttribute([NotNull] string contract)
      : this(contract, false) { }

    public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
    {
      // The contract text is stored as given and is not parsed or checked here.
      Contract = contract;
      ForceFullStates = forceFullStates;
    }

    public string Contract { get; private set; }

    public bool ForceFullStates { get; private set; }
  }

  /// <summary>
  /// Indicates whether the marked element should be localized.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public sealed class LocalizationRequiredAttribute : Attribute
  {
    /// <summary>
    /// Without an argument, the marked element counts as requiring localization.
    /// </summary>
    public LocalizationRequiredAttribute() : this(true) { }

    public LocalizationRequiredAttribute(bool required)
    {
      Required = required;
    }

    public bool Required { get; private set; }
  }

  /// <summary>
  /// Indicates that values of the marked type should not be compared with the equality operators.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
  public sealed class CannotApplyEqualityOperatorAttribute : Attribute { }

  /// <summary>
  /// Applied to an attribute class, names the base type that the targets of that attribute must derive from.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  [BaseTypeRequired(typeof(Attribute))]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    /// <summary>
    /// BaseTypeRequired(typeof(Attribute)) on this class limits it to classes deriving from
    /// Attribute, and this class meets that limit itself.
    /// </summary>
    public BaseTypeRequiredAttribute([NotNull] Type baseType)
    {
      BaseType = baseType;
    }

    /// <summary>
    /// BaseType is declared never null, although the constructor stores its argument without a
    /// check.
    /// </summary>
    [NotNull] public Type BaseType { get; private set; }
  }
}

#pragma warning restore 1591

namespace PrivaZo.ControllerTools.FileOperations
{
  using System.Collections.Generic;

  /// <summary>
  /// Base class which allows implementations of file operation arguments.
  /// </summary>
  public class FileOperationArguments
  {
    #region Constructors and Fields

    /// <summary>
    /// Gets or sets the operation type.
    /// </summary>
    /// <value>
    /// The operation.
    /// </value>
    public FileOperation Operation { get; set; }

    /// <summary>
    /// Gets the arguments.
    /// </summary>
    protected Dictionary<string, object> Arguments { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileOperationArguments"/> class.
    /// </summary>
    protected FileOperationArguments()
    {
      // Each subclass sets Operation in its own constructor. The dictionary holds the optional
      // values by name.
      this.Arguments = new Dictionary<string, object>();
    }

    #endregion

    #region Public and Protected Methods

    /// <summary>
    /// Store the argument using the <see cref="Dictionary{String, Object}"/> container.
    /// </summary>
    /// <param name="argumentName">Name of the argument.</param>
    /// <param name="value">The value.</param>
    protected void SetArgument(string argumentName, object value)
    {
      // Adding or replacing makes this an upsert, so setting an argument again overwrites the old
      // value.
      if (false == this.Arguments.ContainsKey(argumentName))
      {
        this.Arguments.Add(argumentName, value);
      }
      else
      {
        this.Arguments[argumentName] = value;
      }
    }

    /// <summary>
    /// Gets the value of a previously stored argument using  the <see cref="Dictionary{String, Object}"/> container.
    /// </summary>
    /// <param name="argumentName">Name of the argument.</param>
    /// <returns>The value of the related argument or null</returns>
    protected object GetArgument(string argumentName)
    {
      object value = null;
      if (false == this.Arguments.TryGetValue(argumentName, out value))
      {
        // A missing key and a stored null both return null. Callers cannot tell the two apart.
        return null;
      }

      return value;
    }
    #endregion
  }
}

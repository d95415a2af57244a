/*
 * Base for links that address a node beneath a root link. It keeps the root link it is given,
 * takes RootUri from that root link, and leaves RelativeUri and FullUri to subclasses. Equality
 * and hashing rest only on FullUri, so node links of different subclasses with the same full URI
 * count as equal.
 */
namespace DrabeTix.Link {
  /// <summary>
  /// Node link.
  /// </summary>
  public abstract class NodeLink : INodeLink {
    private IRootLink rootLink;

    /// <summary>
    /// Relative URI.
    /// </summary>
    public abstract string RelativeUri { get; }

    /// <summary>
    /// Full URI.
    /// </summary>
    public abstract string FullUri { get; }

    /// <summary>
    /// Creates a new node link.
    /// </summary>
    /// <param name="rootLink">Root link.</param>
    public NodeLink(IRootLink rootLink) {
      // Rejecting null here lets RootUri read rootLink without a check.
      if (rootLink == null)
        throw new System.Exception("Argument 'rootLink' must not be null.");

      this.rootLink = rootLink;
    }

    /// <summary>
    /// Root link.
    /// </summary>
    public IRootLink RootLink {
      get { return rootLink; }
    }

    /// <summary>
    /// Root URI.
    /// </summary>
    public string RootUri {
      get { return rootLink.RootUri; }
    }

    /// <summary>
    /// Checks is the given object equals this one.
    /// </summary>
    /// <param name="obj">Object to check.</param>
    /// <returns>true if object equals this one.</returns>
    public override bool Equals(object obj) {
      if (obj == null || !(obj is NodeLink))
        return false;

      // Comparison is ordinal and case-sensitive, so URIs differing only in letter case are
      // unequal.
      return string.Equals(FullUri, ((NodeLink)obj).FullUri);
    }

    /// <summary>
    /// Gets a hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    public override int GetHashCode() {
      // Matches Equals: equal FullUri strings give equal hash codes, so node links can serve as
      // dictionary keys by address.
      return FullUri.GetHashCode();
    }

  }
}

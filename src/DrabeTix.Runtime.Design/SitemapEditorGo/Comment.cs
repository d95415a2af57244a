/*
 * Keeps a list of Comment objects, each with a generated GUID id, a floating-point location and
 * text. Comments wraps a replaceable list with add and remove calls and a lookup that returns the
 * first comment found at a given point.
 */
using System.Drawing;
using System;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for Comments.
	/// </summary>
	public class Comments
	{
		#region Attributes

		private System.Collections.Generic.List<Comment>_CommentList = new System.Collections.Generic.List<Comment>();

		#endregion

		#region Properties

		public System.Collections.Generic.List<Comment> CommentList
		{
			get
			{
				return _CommentList;
			}
			set
			{
				_CommentList = value;
			}
		}

		#endregion

		#region Methods

		public void Add(Comment newComment)
		{
			_CommentList.Add(newComment);
		}

		public void Remove(Comment comment)
		{
			_CommentList.Remove(comment);
		}

		/// <summary>
		/// Matches by exact PointF equality, so a point even slightly off returns null; if several
		/// comments share a location, the first in list order wins.
		/// </summary>
		public Comment GetCommentByPoint(PointF point)
		{
			Comment comment = null;

			foreach(Comment c in _CommentList)
			{
				if(c.Location == point)
				{
					comment = c;
					break;
				}
			}

			return comment;

		}

		#endregion
	}

	public class Comment
	{
		string _Id;
		PointF _Location;
		string _Value;

		public string Id
		{
			set
			{
				_Id = value;
			}
			get
			{
				return _Id;
			}
		}

		/// <summary>
		/// Every new comment gets a fresh GUID string as its id, which the Id setter can still
		/// overwrite.
		/// </summary>
		public Comment()
		{
			_Id = System.Guid.NewGuid().ToString();
		}


		public PointF Location
		{
			get
			{
				return _Location;
			}
			set
			{
				_Location = value;
			}
		}


		public string Text
		{
			get
			{
				return _Value;
			}
			set
			{
				_Value = value;
			}
		}


	}
}

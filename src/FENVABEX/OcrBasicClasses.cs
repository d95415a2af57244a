/*
 * Models OCR output as a tree of OcrObject nodes, with document, page, line, word and char
 * subclasses; each node's text, bounding zone and quality are rebuilt bottom-up from its Sons by
 * Update. Static geometry helpers measure how much two rectangles overlap, as a percentage of the
 * smaller extent. ConcatYOverlappingSons uses the vertical measure to merge sibling nodes that
 * share a horizontal band. Restrict, RestrictedClone and RestrictedContent prune, copy or read the
 * tree against a rectangle by recursing into children whose zones intersect it. OcrChar is the
 * leaf whose overrides end that recursion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DrabeTix.USE;

namespace FENVABEX {
    public class OcrObject {
        public string Content { get; set; } = "";
        public OcrObject() {
            Sons = new List<OcrObject>();
        }

        protected string sourceName;
        protected OcrObject father;

        public bool ReadingOrderRTL { get; set; }

        /// <summary>
        /// A null or empty own name defers to the father's SourceName, recursively up the chain.
        /// With no father, the result is the empty string.
        /// </summary>
        public string SourceName {
            get {
                if (!string.IsNullOrEmpty(this.sourceName)) {
                    return this.sourceName;
                } else if (this.father != null) {
                    return this.father.SourceName;
                } else {
                    return "";
                }
            }
            set {
                this.sourceName = value;
            }
        }

        public List<OcrObject> Sons { get; private set; }
        public Rectangle Zone { get; set; }
        public int OcrQuality { get; set; }

        /// <summary>
        /// Grows toBeExtended by rect, treating zero-height rectangles as placeholders. An empty
        /// rect leaves the target unchanged, and an empty target takes rect. A zero-height target
        /// is replaced outright by the first rect that has height. A zero-height rect added to a
        /// target with height is ignored. Example: target (0,0,10,0) plus rect (5,5,10,20) gives
        /// (5,5,10,20).
        /// </summary>
        public static Rectangle Add2Zone(Rectangle rect, Rectangle toBeExtended) {
            if (rect == Rectangle.Empty)
                return toBeExtended;
            else
                if (toBeExtended == Rectangle.Empty)
                    toBeExtended = rect;
                else {
                    if (toBeExtended.Height == 0 && rect.Height == 0) {
                        toBeExtended = Rectangle.Union(toBeExtended, rect);
                    }
                    else {
                        if (toBeExtended.Height == 0 && rect.Height != 0) {
                            toBeExtended = rect;
                        } else {
                            if (toBeExtended.Height != 0 && rect.Height != 0) {
                                toBeExtended = Rectangle.Union(toBeExtended, rect);
                            }
                        }
                    }
                }
            return toBeExtended;
        }

        /// <summary>
        /// The percentage is on the 0–100 scale returned by ZoneOverlap.
        /// </summary>
        public bool overlap(Rectangle zone1, Rectangle zone2, double percentage) {
            if (ZoneOverlap(zone1, zone2) >= percentage)
                return true;
            else
                return false;
        }

        private static void swap(ref Int64 x1, ref Int64 x2) {
            Int64 tmp = x1;
            x1 = x2;
            x2 = tmp;
        }

        /// <summary>
        /// Dividing the product by 100 keeps the result on a 0–100 scale: 50% horizontal and 40%
        /// vertical overlap give 20.
        /// </summary>
        public static double ZoneOverlap(Rectangle zone1, Rectangle zone2) {
            double res = ZoneXOverlap(zone1, zone2) * ZoneYOverlap(zone1, zone2) / 100.0;
            return res;
        }

        /// <summary>
        /// An X of -1 on either zone is treated as "no zone" and yields 0.
        /// </summary>
        public static double ZoneXOverlap(Rectangle zone1, Rectangle zone2) {
            if (zone1.X == -1 || zone2.X == -1)
                return 0;

            Int64 x1, x2, x3, x4;
            Int64 y1, y2;
            Int64 w1, w2, h1, h2;
            x1 = zone1.X; y1 = zone1.Y; w1 = zone1.Width; h1 = zone1.Height;
            x2 = zone2.X; y2 = zone2.Y; w2 = zone2.Width; h2 = zone2.Height;
            // Orders the pair so zone1 starts further left; only the x and width values are used
            // after this.
            if (x1 > x2) {
                swap(ref x1, ref x2);
                swap(ref y1, ref y2);
                swap(ref w1, ref w2);
                swap(ref h1, ref h2);
            }
            x3 = x1 + w1;
            x4 = x2 + w2;
            // Touching or disjoint intervals share no length.
            if (x2 >= x3)
                return 0;

            // The shared interval runs from x2 to whichever right edge comes first.
            double zl = 0;
            if (x4 > x3)
                zl = x3 - (double)x2;
            else
                zl = x4 - (double)x2;

            double res = 0;
            // Dividing by the narrower width makes a box lying fully inside another score 100.
            // Example: [0,10) and [5,25) give zl=5; the narrower width is 10, so the result is 50.
            // A zero-width narrower box counts as 100.
            if (w1 <= w2)
                if (w1 == 0)
                    res = 100;
                else
                    res = (100 * zl / w1);
            else
                if (w2 == 0)
                    res = 100;
                else
                    res = (100 * zl / w2);
            return res;
        }

        /// <summary>
        /// Mirrors ZoneXOverlap on the vertical axis, including the -1 check, which looks at X
        /// rather than Y.
        /// </summary>
        public static double ZoneYOverlap(Rectangle zone1, Rectangle zone2) {
            if (zone1.X == -1 || zone2.X == -1)
                return 0;

            Int64 x1, x2;
            Int64 y1, y2, y3, y4;
            Int64 w1, w2, h1, h2;
            x1 = zone1.X; y1 = zone1.Y; w1 = zone1.Width; h1 = zone1.Height;
            x2 = zone2.X; y2 = zone2.Y; w2 = zone2.Width; h2 = zone2.Height;
            if (y1 > y2) {
                swap(ref x1, ref x2);
                swap(ref y1, ref y2);
                swap(ref w1, ref w2);
                swap(ref h1, ref h2);
            }
            y3 = y1 + h1;
            y4 = y2 + h2;

            if (y2 >= y3)
                return 0;

            double zl = 0;
            if (y4 > y3)
                zl = y3 - (double)y2;
            else
                zl = y4 - (double)y2;

            double res = 0;
            if (h1 <= h2)
                if (h1 == 0)
                    res = 100;
                else
                    res = (100 * zl / h1);
            else
                if (h2 == 0)
                res = 100;
            else
                res = (100 * zl / h2);
            return res;
        }

        /// <summary>
        /// Groups consecutive sons, taken in Y-center order for left-to-right text and in existing
        /// order for RTL. Each group takes following sons while they overlap the group's growing
        /// zone by more than 25% vertically. The first member of each group then absorbs the Sons
        /// of the others, which are removed from this node.
        /// </summary>
        public void ConcatYOverlappingSons() {
            if (ReadingOrderRTL == false)
                Sons.Sort(CompareByYCenter);
            OcrObject[] OO = Sons.ToArray();
            List<List<OcrObject>> concatableChars = new List<List<OcrObject>>();
            List<OcrObject> sl = new List<OcrObject>();
            Rectangle sll = new Rectangle();
            for (int i = 0; i < OO.Length; i++) {
                if (sl.Count == 0) {
                    sl.Add(OO[i]);
                    sll = OO[i].Zone;
                }
                for (int j = i + 1; j < OO.Length; j++) {
                    // Compares against the accumulated zone sll, so a group's band widens as
                    // members join.
                    if (ZoneYOverlap(OO[j].Zone, sll) > 25) {
                        // Advancing i marks OO[j] as consumed. After a break, the outer i++ lands
                        // on the son that failed, and that son opens the next group.
                        i++;
                        sl.Add(OO[j]);
                        sll = Add2Zone(sll, OO[j].Zone);
                    }
                    else {
                        concatableChars.Add(sl);
                        sl = new List<OcrObject>();
                        sll = new Rectangle();
                        break;
                    }
                }
            }
            // Catches the last group, which the inner loop never closes: either it ran out of
            // elements, or the final son started a group alone.
            if (sl.Count != 0) {
                concatableChars.Add(sl);
            }
            foreach (List<OcrObject> cl in concatableChars) {
                // The first element after sorting by X receives the merged children, so for LTR
                // the leftmost node survives.
                if (ReadingOrderRTL == false) // List order set by character emission.
                    cl.Sort(CompareByX);
                OcrObject[] concatLine = cl.ToArray();
                for (int i = 1; i < concatLine.Length; i++) {
                    concatLine[0].Sons.AddRange(concatLine[i].Sons);
                    Sons.Remove(concatLine[i]);
                }
            }
            // Only this recursive Update refreshes the surviving nodes' Content and Zone after
            // their Sons lists changed.
            Update();
        }

        /// <summary>
        /// Euclidean distance between centers. The halving of width and height is integer division,
        /// so odd sizes round down.
        /// </summary>
        public static double RectCenterDist(Rectangle rect1, Rectangle rect2) {
            double dy = rect1.Y + (rect1.Height / 2) - (rect2.Y + (rect2.Height / 2));
            double dx = rect1.X + (rect1.Width / 2) - (rect2.X + (rect2.Width / 2));
            return Math.Sqrt(dy * dy + dx * dx);
        }

        /// <summary>
        /// Null sorts first. Centers use integer division, so heights 3 and 2 at the same Y compare
        /// as equal.
        /// </summary>
        private static int CompareByYCenter(OcrObject x, OcrObject y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    int xc = x.Zone.Y + x.Zone.Height / 2;
                    int xy = xc.CompareTo((y.Zone.Y + y.Zone.Height / 2));
                    return xy;
                }
            }
        }

        private static int CompareByX(OcrObject x, OcrObject y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    int retval = x.Zone.X.CompareTo(y.Zone.X);
                    return retval;
                }
            }
        }

        /// <summary>
        /// Children are updated first, so their values are current before being combined. Content
        /// is concatenated in list order, Zone is merged with Add2Zone, and OcrQuality becomes the
        /// lowest child quality. A node with no Sons keeps its values as set.
        /// </summary>
        public virtual void Update() {
            if (Sons.Count != 0) {
                Content = "";
                Zone = Rectangle.Empty;
                foreach (OcrObject o in Sons) {
                    o.Update();
                    Content += o.Content;
                    Zone = Add2Zone(o.Zone, Zone);
                }
                OcrQuality = Sons.Min(x => x.OcrQuality);
            }
        }

        /// <summary>
        /// Children whose zones do not intersect the rectangle are dropped, and the remaining ones
        /// are pruned recursively. No zone is clipped; zones shrink only through Update. Removals
        /// are collected first because changing Sons inside the foreach would throw.
        /// </summary>
        public virtual void Restrict(Rectangle restrictedZone) {
            List<OcrObject> delList = new List<OcrObject>();
            foreach (OcrObject o in Sons) {
                if (o.Zone.IntersectsWith(restrictedZone)) {
                    o.Restrict(restrictedZone);
                    continue;
                } else {
                    delList.Add(o);
                }
            }
            foreach (OcrObject o in delList) {
                Sons.Remove(o);
            }
            Update();
        }

        /// <summary>
        /// Builds a new plain OcrObject, losing the subtype and sourceName, with copies of only
        /// those children that intersect the rectangle. The copied Zone and Content are not
        /// recomputed, so they still describe the whole original node.
        /// </summary>
        public virtual OcrObject RestrictedClone(Rectangle restrictedZone) {
            OcrObject retObj;
            retObj = new OcrObject() { Zone = this.Zone, Content = this.Content, OcrQuality = this.OcrQuality, ReadingOrderRTL = this.ReadingOrderRTL };
            List<OcrObject> delList = new List<OcrObject>();
            foreach (OcrObject o in Sons) {
                if (o.Zone.IntersectsWith(restrictedZone)) {
                    delList.Add(o);
                    continue;
                }
            }
            foreach (OcrObject o in delList) {
                OcrObject x = o.RestrictedClone(restrictedZone);
                if (x != null)
                    retObj.Sons.Add(x);
            }
            return retObj;
        }

        /// <summary>
        /// Convenience overload that discards the box and quality outputs.
        /// </summary>
        public virtual string RestrictedContent(Rectangle restrictedZone) {
            Rectangle restrictedBox = new Rectangle();
            int ocrQuality;
            return RestrictedContent(restrictedZone, ref restrictedBox, out ocrQuality);
        }

        /// <summary>
        /// Concatenates the text of intersecting children, takes the lowest child quality starting
        /// from 100, and merges their boxes. With no intersecting children it returns an empty
        /// string, quality 100 and an empty box. withBlanks appends one space per non-char level: a
        /// line of words "ab" and "cd" yields "ab cd  ".
        /// </summary>
        public virtual string RestrictedContent(Rectangle restrictedZone, ref Rectangle restrictedBox, out int ocrQuality, bool withBlanks = false) {
            ocrQuality = 100;
            string retStr = "";
            restrictedBox = Rectangle.Empty;
            foreach (OcrObject o in Sons) {
                if (o.Zone.IntersectsWith(restrictedZone)) {
                    Rectangle restrictedBoxTmp = new Rectangle();
                    int ocrQuality1;
                    string subs = o.RestrictedContent(restrictedZone, ref restrictedBoxTmp, out ocrQuality1, withBlanks);
                    if (subs != "") {
                        retStr += subs;
                    }
                    if (ocrQuality1 < ocrQuality) {
                        ocrQuality = ocrQuality1;
                    }
                    if (!restrictedBoxTmp.IsEmpty) {
                        restrictedBox = Add2Zone(restrictedBoxTmp, restrictedBox);
                    }
                }
            }
            if (withBlanks && !(this is OcrChar)) return retStr + " ";
            else
                return retStr;
        }

        /// <summary>
        /// Collects OcrChar leaves depth-first in Sons order. Called on an OcrChar itself, it
        /// returns an empty list, not that char.
        /// </summary>
        public List<OcrChar> GetChars() {
            List<OcrChar> chars = new List<OcrChar>(this.Content.Length);
            if (this is OcrChar)
                return chars;
            foreach (OcrObject o in Sons) {
                if (o is OcrChar)
                    chars.Add((OcrChar)o);
                else
                    chars.AddRange(o.GetChars());
            }
            return chars;
        }
    }

    public class OcrChar : OcrObject {
        public string Choices { get; set; }

        /// <summary>
        /// Empty so a leaf keeps the Content, Zone and quality it was given, rather than having
        /// them rebuilt from Sons.
        /// </summary>
        public override void Update() {
        }

        /// <summary>
        /// Returns the whole char with no zone test, because the caller has already checked
        /// intersection. withBlanks is ignored at this level.
        /// </summary>
        public override string RestrictedContent(Rectangle restrictedZone, ref Rectangle restrictedBox, out int ocrQuality, bool withBlanks = false) {
            ocrQuality = OcrQuality;
            restrictedBox = Zone;
            return Content;
        }
    }

    public class OcrWord : OcrObject {
        public PhraseFeatures phrFeat;

        /// <summary>
        /// phrFeat is rebuilt from the new Content each time, after the base has recombined the
        /// children.
        /// </summary>
        public override void Update() {
            base.Update();
            phrFeat = new PhraseFeatures(Content);
        }
    }


    public class OcrLine : OcrObject {
    }

    public class OcrPage : OcrObject {
        protected int orientation;  // rotation angle of the original image wrt the upright image

        public int Orientation {
            get { return orientation; }
            set { orientation = value; }
        }

        public System.Drawing.Rectangle DefinitionZone {
            get { return definitionZone; }
            set { definitionZone = value; }
        }
        protected System.Drawing.Rectangle definitionZone = System.Drawing.Rectangle.Empty;

        public Transformation transOrg2Upright;
        public Transformation transUpright2Org;

        public virtual OcrPage restrict2Rectangle(Rectangle rect) {
            return new OcrPage();
        }
    }
    
    public class OcrDocument : OcrObject {
        /// <summary>
        /// Gives one entry per son, in order. Each entry follows SourceName's fallback, so it may
        /// be an empty string.
        /// </summary>
        public List<string> SourceNames {
            get {
                List<string> retVal = new List<string>();
                foreach (OcrObject pg in this.Sons) {
                    retVal.Add(pg.SourceName);
                }
                return retVal;
            }
        }
    }
}

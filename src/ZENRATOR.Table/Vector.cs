namespace ZENRATOR.Table
{
    using System;
    using System.Text;

    /// <summary>
    /// Models the vector between two rectangles.
    /// </summary>
    public class Vector
    {
        /// <summary>
        /// Separator of the serialized parts.
        /// </summary>
        private const char Ustar = '‡';

        /// <summary>
        /// The start deviation hor.
        /// </summary>
        private readonly double startDeviationHor;

        /// <summary>
        /// The start deviation ver.
        /// </summary>
        private readonly double startDeviationVer;

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector"/> class.
        /// </summary>
        /// <param name="startDeviationHor">The start deviation hor.</param>
        /// <param name="startDeviationVer">The start deviation ver.</param>
        public Vector(double startDeviationHor, double startDeviationVer)
        {
            // Each statistic starts from a configured deviation so an untrained vector still
            // produces likelihoods.
            this.DistHorLL = new StatisticsNumber(startDeviationHor, false);
            this.DistHorLR = new StatisticsNumber(startDeviationHor, false);
            this.DistHorRL = new StatisticsNumber(startDeviationHor, false);
            this.DistHorRR = new StatisticsNumber(startDeviationHor, false);
            this.DistVer = new StatisticsNumber(startDeviationVer, false);
            this.startDeviationHor = startDeviationHor;
            this.startDeviationVer = startDeviationVer;
        }

        /// <summary>
        /// Gets or sets the dist hor ll.
        /// </summary>
        /// <value>
        /// The dist hor ll.
        /// </value>
        public StatisticsNumber DistHorLL { get; private set; }

        /// <summary>
        /// Gets or sets the dist hor lr.
        /// </summary>
        /// <value>
        /// The dist hor lr.
        /// </value>
        public StatisticsNumber DistHorLR { get; private set; }

        /// <summary>
        /// Gets or sets the dist hor rl.
        /// </summary>
        /// <value>
        /// The dist hor rl.
        /// </value>
        public StatisticsNumber DistHorRL { get; private set; }

        /// <summary>
        /// Gets or sets the dist hor rr.
        /// </summary>
        /// <value>
        /// The dist hor rr.
        /// </value>
        public StatisticsNumber DistHorRR { get; private set; }
        
        /// <summary>
        /// Gets or sets the dist ver.
        /// </summary>
        /// <value>
        /// The dist ver.
        /// </value>
        public StatisticsNumber DistVer { get; private set; }

        /// <summary>
        /// Gets the inverted.
        /// </summary>
        /// <value>
        /// The inverted.
        /// </value>
        public Vector Inverted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Vector"/> is usable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if usable; otherwise, <c>false</c>.
        /// </value>
        public bool Usable
        {
            get
            {
                // The limit is read from a new default TableParams, so configured parameter values
                // passed elsewhere do not affect usability.
                double limit = new TableParams().VectorUsabilityLimit;
                // Usable needs a stable vertical offset together with at least one stable
                // horizontal edge pairing.
                return this.DistVer.StdDev < limit && (this.DistHorLL.StdDev < limit || this.DistHorLR.StdDev < limit || this.DistHorRL.StdDev < limit || this.DistHorRR.StdDev < limit);
            }
        }

        /// <summary>
        /// Computes the model likelihood.
        /// </summary>
        /// <param name="zone1">The zone1.</param>
        /// <param name="zone2">The zone2.</param>
        /// <param name="alignment1">The alignment1.</param>
        /// <param name="alignment2">The alignment2.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Double</returns>
        public double ComputeModelLikelihood(Rectangle zone1, Rectangle zone2, Alignment alignment1, Alignment alignment2, TableParams parameters)
        {
            // The vertical term always compares the tops; horizontal edges depend on the two
            // alignments.
            double pVertical = this.DistVer.GetLikelihood(zone2.Top - zone1.Top, parameters);
            double pHorizontal;

            if (alignment1 == Alignment.Left)
            {
                if (alignment2 == Alignment.Left)
                {
                    pHorizontal = this.DistHorLL.GetLikelihood(zone2.Left - zone1.Left, parameters);
                }
                else if (alignment2 == Alignment.Right)
                {
                    pHorizontal = this.DistHorLR.GetLikelihood(zone2.Right - zone1.Left, parameters);
                }
                else
                {
                    // With an unknown second alignment the weaker of the two matching edge
                    // pairings is taken, so both have to fit well.
                    pHorizontal = Min(this.DistHorLL.GetLikelihood(zone2.Left - zone1.Left, parameters), this.DistHorLR.GetLikelihood(zone2.Right - zone1.Left, parameters));
                }
            }
            else if (alignment1 == Alignment.Right)
            {
                if (alignment2 == Alignment.Left)
                {
                    pHorizontal = this.DistHorRL.GetLikelihood(zone2.Left - zone1.Right, parameters);
                }
                else if (alignment2 == Alignment.Right)
                {
                    pHorizontal = this.DistHorRR.GetLikelihood(zone2.Right - zone1.Right, parameters);
                }
                else
                {
                    pHorizontal = Min(this.DistHorRL.GetLikelihood(zone2.Left - zone1.Right, parameters), this.DistHorRR.GetLikelihood(zone2.Right - zone1.Right, parameters));
                }
            }
            else
            {
                if (alignment2 == Alignment.Left)
                {
                    pHorizontal = Min(this.DistHorLL.GetLikelihood(zone2.Left - zone1.Left, parameters), this.DistHorRL.GetLikelihood(zone2.Left - zone1.Right, parameters));
                }
                else if (alignment2 == Alignment.Right)
                {
                    pHorizontal = Min(this.DistHorLR.GetLikelihood(zone2.Right - zone1.Left, parameters), this.DistHorRR.GetLikelihood(zone2.Right - zone1.Right, parameters));
                }
                else
                {
                    pHorizontal = Min(Min(this.DistHorLL.GetLikelihood(zone2.Left - zone1.Left, parameters), this.DistHorRL.GetLikelihood(zone2.Left - zone1.Right, parameters)), Min(this.DistHorLR.GetLikelihood(zone2.Right - zone1.Left, parameters), this.DistHorRR.GetLikelihood(zone2.Right - zone1.Right, parameters)));
                }
            }

            // The geometric mean makes the result zero whenever either direction has zero
            // likelihood; for example 0.64 and 0.25 give 0.4.
            return Math.Sqrt(pHorizontal * pVertical);
        }

        /// <summary>
        /// Returns the smaller value.
        /// </summary>
        /// <param name="a">The first value.</param>
        /// <param name="b">The second value.</param>
        /// <returns>The smaller one.</returns>
        public static double Min(double a, double b)
        {
            return a < b ? a : b;
        }

        /// <summary>
        /// Computes the model probability.
        /// </summary>
        /// <param name="zone1">The zone1.</param>
        /// <param name="zone2">The zone2.</param>
        /// <param name="alignment1">The alignment1.</param>
        /// <param name="alignment2">The alignment2.</param>
        /// <param name="anti">The anti.</param>
        /// <param name="numTrainedRows">The num trained rows.</param>
        /// <param name="numTrainedRowsAnti">The num trained rows anti.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Double</returns>
        public double ComputeModelProbability(Rectangle zone1, Rectangle zone2, Alignment alignment1, Alignment alignment2, Vector anti, int numTrainedRows, int numTrainedRowsAnti, TableParams parameters)
        {
            double pVertical = this.DistVer.GetProbability(zone2.Top - zone1.Top, anti.DistVer, numTrainedRows, numTrainedRowsAnti, parameters);
            double pHorizontal;

            if (alignment1 == Alignment.Left)
            {
                if (alignment2 == Alignment.Left)
                {
                    pHorizontal = this.DistHorLL.GetProbability(zone2.Left - zone1.Left, anti.DistHorLL, numTrainedRows, numTrainedRowsAnti, parameters);
                }
                else
                {
                    // Unlike the likelihood, any alignment other than Left is handled as Right
                    // here.
                    pHorizontal = this.DistHorLR.GetProbability(zone2.Right - zone1.Left, anti.DistHorLR, numTrainedRows, numTrainedRowsAnti, parameters);
                }
            }
            else
            {
                if (alignment2 == Alignment.Left)
                {
                    pHorizontal = this.DistHorRL.GetProbability(zone2.Left - zone1.Right, anti.DistHorRL, numTrainedRows, numTrainedRowsAnti, parameters);
                }
                else
                {
                    pHorizontal = this.DistHorRR.GetProbability(zone2.Right - zone1.Right, anti.DistHorRR, numTrainedRows, numTrainedRowsAnti, parameters);
                }
            }

            // The arithmetic mean lets a good horizontal fit make up for a poor vertical one; for
            // example 0.8 and 0.2 give 0.5.
            return (pHorizontal + pVertical) * 0.5;
        }

        /// <summary>
        /// Trains the specified zone1.
        /// </summary>
        /// <param name="cell">The zone1.</param>
        /// <param name="next">The zone2.</param>
        public void Train(Rectangle cell, Rectangle next)
        {
            // All four edge pairings are trained on every sample so that any alignment combination
            // can be scored later.
            this.DistHorLL.Add(next.Left - cell.Left);
            this.DistHorLR.Add(next.Right - cell.Left);
            this.DistHorRL.Add(next.Left - cell.Right);
            this.DistHorRR.Add(next.Right - cell.Right);
            this.DistVer.Add(next.Top - cell.Top);
        }

        /// <summary>
        /// Finishes the train.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void FinishTrain(TableParams parameters)
        {
            this.DistHorLL.Update(parameters);
            this.DistHorLR.Update(parameters);
            this.DistHorRL.Update(parameters);
            this.DistHorRR.Update(parameters);
            this.DistVer.Update(parameters);
            // The inverse has to be rebuilt after every update, otherwise it stays stale.
            this.ComputeInverted();
        }

        /// <summary>
        /// Computes the inverted vector.
        /// </summary>
        private void ComputeInverted()
        {
            // Inverting swaps the cross pairings: from the other cell, left-to-right becomes
            // right-to-left, while same-edge pairings keep their slots.
            this.Inverted = new Vector(this.startDeviationHor, this.startDeviationVer)
            {
                DistHorLL = this.DistHorLL.Invert(),
                DistHorLR = this.DistHorRL.Invert(),
                DistHorRL = this.DistHorLR.Invert(),
                DistHorRR = this.DistHorRR.Invert(),
                DistVer = this.DistVer.Invert()
            };
        }
    
        /// <summary>
        /// Serializes the vector.
        /// </summary>
        /// <returns>String</returns>
        public string Serialize()
        {
            StringBuilder str = new StringBuilder();
            str.Append(this.DistHorLL.Serialize());
            str.Append(Ustar);
            str.Append(this.DistHorLR.Serialize());
            str.Append(Ustar);
            str.Append(this.DistHorRL.Serialize());
            str.Append(Ustar);
            str.Append(this.DistHorRR.Serialize());
            str.Append(Ustar);
            // The field order here must match the order in Deserialize.
            str.Append(this.DistVer.Serialize());
            return str.ToString();
        }

        /// <summary>
        /// Deserializes the specified string to a vector.
        /// </summary>
        /// <param name="modelVersion">The model version.</param>
        /// <param name="str">The string.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Vector</returns>
        public static Vector Deserialize(int modelVersion, string str, TableParams parameters)
        {
            string[] pcs = str.Split(Ustar);
            // Exactly five parts are required, one per statistic, in the same order Serialize
            // writes them.
            if (pcs.Length != 5)
            {
                throw new ArgumentOutOfRangeException("Cannot deserialize to Vector: " + str);
            }

            int pos = 0;
            Vector vector = new Vector(parameters.StartDeviationVectorHor, parameters.StartDeviationVectorVer);
            vector.DistHorLL.Deserialize(modelVersion, pcs[pos++], parameters);
            vector.DistHorLR.Deserialize(modelVersion, pcs[pos++], parameters);
            vector.DistHorRL.Deserialize(modelVersion, pcs[pos++], parameters);
            vector.DistHorRR.Deserialize(modelVersion, pcs[pos++], parameters);
            vector.DistVer.Deserialize(modelVersion, pcs[pos++], parameters);

            // The inverse is not serialized, so it is rebuilt after loading.
            vector.ComputeInverted();
            return vector;
        }
    }
}

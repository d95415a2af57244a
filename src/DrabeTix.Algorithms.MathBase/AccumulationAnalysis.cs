using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeTix.Algorithms.MathBase
{
    /// <summary>
    /// Flags combine bitwise. MaximaSearchUp selects the upward search and its absence the downward
    /// one; each criterion flag enables one check.
    /// </summary>
    [Flags]
    public enum AccumulationAnalysisFlags { MaximaSearchUp = 1, MaximaSearchDown = 2, 
							MaximaDistributionCriterion = 4, MaximaSeparartionCriterion = 8,
							VectorDifferenceCriterion = 16,
							EmptyHalfCriterion = 32, FullIntervalCriterion = 64}

	public enum EmptyHalf { None = 0, Left = 1, Right = 2 }

	/// <summary>
	/// This small structure collects the values medianAverage and medianVariance that are
	/// created by the DetermineMedian(...) subroutines that can be used for the accumulation analysis.
	/// They consist of the average (referring to a subset of the largest values) and the variance (referring to the
	/// same subset) of the descendingly sorted color classes/vectors of the original vector - stored in
	/// a temporal vector, that is created before, while the accumulation analysis is running on the original
	/// vector. The difference to the previously designed discrimination analysis here is that we process
	/// color vectors instead of discrete histograms.
	/// </summary>
	public struct MedianAverage
{
	public double Average;
	public double Variance;
	public int NumTaken;
}

	/// <summary>
	/// Repeats binning and peak search with a changed class count or y range until the enabled
	/// criteria accept the result or the trials run out. The returned list is this instance's own
	/// field and is reused by later calls.
	/// </summary>
	public class AccumulationAnalysis
	{
		private CoordCollections coordsClasses;
		private AccumulationMaxima accumulMaxima;
		private int numClasses; //used temporally for mem allocation
		
		public AccumulationAnalysis ()
		{
			coordsClasses = new CoordCollections();
			accumulMaxima = new AccumulationMaxima();
			numClasses=0;
		}

		#region Methods

		/// <summary>
		/// This function carries out the accumulation analysis which is a part of the color edge detection.
		/// </summary>
		/// <param name="xvec"> a vector containing the x values or region borders/peaks </param>
		/// <param name="yvec"> a vector containing the corresponding y values </param>
		/// <param name="N"> the number of elements in xvec and yvec </param>
		/// <param name="y0"> lower border of the relevant histogram part </param>
		/// <param name="y1"> upper border of the relevant histogram part </param>
		/// <param name="numcl"> the number of classes </param>
		/// <param name="normFactor"> this factor is applied to all variances of the computed acc. maxima, it is provided seperately 
		/// because in CET the variances are normed to 1 </param>
		public AccumulationMaxima Process(List<int> xvec, List<int> yvec, int N, 
											int y0, int y1, int numcl, double normFactor,
											AccumulationAnalysisFlags flags)
		{
            // Counts passes that reached the peak search. Range shifts and the full-interval step
            // add a second increment, so at most three passes run.
            int numberOfTrials = 0;
			numClasses=numcl;
			accumulMaxima.Clear();

			while(true)
			{
				//variables to control the success of the analysis
				double separationConf=1.0; //must be 1 if no maxima seperation criterion is allowed
				// The +1 makes the range inclusive: y0=0, y1=255 and 64 classes give 256/64 = 4.
				double numClassWidth = (y1-y0+1.0)/numClasses; 
				// The default of N passes the sumDiffs >= N/2 test and fails the > 1.4*N test, so
				// a disabled criterion neither blocks acceptance nor triggers a range shift.
				int sumDiffs = N; //must be N if no vector diff. criterion is allowed
				EmptyHalf emptyHalf=EmptyHalf.None;
				bool badDistrFlag=false;
				bool fullIntervalFlag=false;

				//check the width of the classes... if it is too small, decrement the number
				//of classes, because there is no need of a class width of 1 pixel... this is
				//better for the accuracy of the YAvg criterion, if we compute colored acc.
				//classes
				if(numClassWidth<2.0 && numClasses>=5)
				{
					// Narrow classes are reduced before any binning. This does not count as a
					// trial, and it stops at 4 classes, so it cannot loop forever.
					numClasses--;
					continue;
                }

				//assign x and y coordinates to classes, depending on their y coordinate
				//empty ones are deleted and the others are analed, to determine local maxima
				coordsClasses.Determine(numClasses, xvec, yvec, y0, numClassWidth);

				// Must follow Determine, which rebuilds the classes the search reads.
				if((flags & AccumulationAnalysisFlags.MaximaSearchUp) == AccumulationAnalysisFlags.MaximaSearchUp)
					DetermineAccumulationMaximaUp();
				else 
					DetermineAccumulationMaximaDown();

				//Determine average and variance values for the classes around the acc. peaks

				//as a stopping criterion this function priorely compares input vector to outputted varianvce/avg class stuff
				DetermineAverages();
				//we have found to facilitate a decision for two maxima, which have the same size - the one with the
				//minor variance is more secure! 
				accumulMaxima.ReSort();
				
				//we need this information for the following analysis - check the neighborhood of these maxima
				accumulMaxima.Validate(coordsClasses);
				
				//if we analyse colored vectors, we have to compute the variances later and the 
				//applied threshold values lie in HSI space
				//this normalizes the variance over the y axis to 1
				accumulMaxima.NormVariances(normFactor);
				// Checked after the statistics, so the pass that reaches the limit returns its
				// peaks without testing any criterion.
				if(++numberOfTrials > 2)
				{
					break;
				}

				//... first, we compute the constraints that can be optionally set via flag

				//check for one half of the distribution being empty - this means
				//we are in the wrong half of the hist and try to move in the 
				//other one... 
				if((flags & AccumulationAnalysisFlags.EmptyHalfCriterion) == AccumulationAnalysisFlags.EmptyHalfCriterion)
					emptyHalf = coordsClasses.DetectEmptyHalf();


				//See if there are many full classes, if there is a high percentage of
				//full classes of the whole, we have to shrink them ... 
				if((flags & AccumulationAnalysisFlags.FullIntervalCriterion) == AccumulationAnalysisFlags.FullIntervalCriterion)
					fullIntervalFlag = coordsClasses.DetectFullInterval();
                 
				//determine the differences of the neighbouring classes. If they are too big, the
				//number of classes should be smaller
				if((flags & AccumulationAnalysisFlags.VectorDifferenceCriterion)== AccumulationAnalysisFlags.VectorDifferenceCriterion)
					sumDiffs = coordsClasses.AddDifferences();

				//check the accumulation maxima for their "seperation confidence". This
				//is erroneous if there are not at least two of them
				if((flags & AccumulationAnalysisFlags.MaximaSeparartionCriterion)== AccumulationAnalysisFlags.MaximaSeparartionCriterion)
				{
					if(accumulMaxima.Count>1)
						separationConf = accumulMaxima[0].ComputeSeparationConfidence(accumulMaxima[1]);
				}

                //check for a "bad distribution" of the values in the classes
				if((flags & AccumulationAnalysisFlags.MaximaDistributionCriterion) == AccumulationAnalysisFlags.MaximaDistributionCriterion)
					badDistrFlag = accumulMaxima.BadDistribution(N); 

				//we decide, how to proceed based on the constraints
				
				//handle the single constraints
                 if(emptyHalf != EmptyHalf.None && // we have an empty half
					sumDiffs>1.4*N && // and a high variation of va. classes
					numClassWidth>2.4) // and the class width is small enough ( by experiment )
				{
					//to avoid missing something 30% of the interval are added/substracted
					if(emptyHalf == EmptyHalf.Left) 
					{
						// Moves the lower border up by 30% of the range, so 0..255 becomes
						// 76..255. The extra increment makes a shift cost two trials.
						y0+=(int)(0.3*(y1-y0)); 
						numberOfTrials++;
					}
					else if (emptyHalf == EmptyHalf.Right) 
					{
						// Moves the upper border down by 30% of the range, so 0..255 becomes
						// 0..179.
						y1-=(int)(0.3*(y1-y0));
						numberOfTrials++;
					}
				}
                else if(fullIntervalFlag)
				{
                    // Too much variation in the distribution of the classes - decrease the number of classes and try again...
                    numClasses--;
                    numberOfTrials++;
                }
				//handle the combinations of constraints
				else if(!badDistrFlag && sumDiffs>=N/2 &&
						separationConf>=0.4)
				{
                    //here we preferably split the interval,
                    //because both constraints are positive...

 
                    //... otherwise we have to decrease the number
                    //of classes, because then we need not to split the search space!
                    break;
                }
                else numClasses--;
   
                //in the other case the analysis failed, clear the memory and try again ...
                accumulMaxima.Clear();
			}
			//return the whole analysis of the specific area
			return accumulMaxima;
		}



		/// <summary>
		/// This function determines the local accumulation maxima of the distribution of
		/// the x coordinates in xvec with respect to their regions in the class-vector, 
		/// that is created using yvec in the function Determine(...) - yvec is
		/// divided into numClasses subintervals. The coordinates of elements of xvec 
		/// and yvec correspond to the coordinates of syblings in a binary image.
		/// </summary>
		void DetermineAccumulationMaximaUp ()
		{
			//find accumulation maxima and store them in an accmax-vector
			for (int i = 0; i < numClasses; i++)
			{
				// Strictly above the left neighbour and at least equal to the right one, so a
				// plateau reports its leftmost class. The Down variant mirrors this with the
				// rightmost class.
				if(coordsClasses[i].Count>0 && 
					(i == 0 || coordsClasses[i].Count > coordsClasses[i-1].Count) &&
					(i == numClasses-1 || coordsClasses[i].Count >= coordsClasses[i+1].Count)) 
				{
					AccumulationMaximum accMax = new AccumulationMaximum();
					accMax.Pos = i;
					accMax.Val = coordsClasses[i].Count;
					accumulMaxima.Add(accMax);
				}
			}

			//this overcomes undersampling effects which are caused due to a too tight binning of the
			//acc. classes. One or more classes in a "flat" but non negative slope situation do not
			//produce any appropriate local maxima... So we have to recalculate there positions. This
			//"negative tricks" can also be done with very large flat plateaux...

			for (int i = 0; i < accumulMaxima.Count; i++)
			{
				// Moves a plateau peak right by at most two classes, and only while the classes
				// ahead are not lower than the one left of the peak.
				for(int j=1; j<3; j++)
				{
					// Pos is reread on each step because the previous step may have moved it.
					int ndx = accumulMaxima[i].Pos;
					// The check ndx < numClasses-2 keeps ndx+2 inside the classes.
					if(ndx<numClasses-2 &&
						coordsClasses[ndx].Count == coordsClasses[ndx+1].Count &&
						coordsClasses[ndx+1].Count >= coordsClasses[ndx+2].Count &&
						(ndx==0 || coordsClasses[ndx+2].Count>= coordsClasses[ndx-1].Count))
						accumulMaxima[i].Pos++;
					else break;
				}
			}

			//searching maxima has resulted in a disarray of the vector
			//sort ascendingly
			accumulMaxima.Sort();
		}
		
		void DetermineAccumulationMaximaDown ()
		{
		    //find accumulation maxima and store them in an accmax-vector
			for (int i = 0; i < numClasses; i++)
			{
				if(coordsClasses[i].Count>0 && 
					(i == 0 || coordsClasses[i].Count >= coordsClasses[i-1].Count) &&
					(i == numClasses-1 || coordsClasses[i].Count > coordsClasses[i+1].Count)) 
				{
					AccumulationMaximum accMax = new AccumulationMaximum();
					accMax.Pos = i;
					accMax.Val = coordsClasses[i].Count;
					accumulMaxima.Add(accMax);
				}
			}

			//this overcomes undersampling effects which are caused due to a too tight binning of the
			//acc. classes. One or more classes in a "flat" but non negative slope situation do not
			//produce any appropriate local maxima... So we have to recalculate there positions. This
			//"negative tricks" can also be done with very large flat plateaux...

			for (int i = 0; i < accumulMaxima.Count; i++)
			{

				for(int j=1; j<3; j++)
				{
					int ndx = accumulMaxima[i].Pos;
					// The check ndx > 1 keeps ndx-2 inside the classes.
					if(ndx>1 &&
						coordsClasses[ndx].Count == coordsClasses[ndx-1].Count &&
						coordsClasses[ndx-1].Count >= coordsClasses[ndx-2].Count &&
						(ndx==numClasses-1 || coordsClasses[ndx-2].Count>= coordsClasses[ndx+1].Count))
						accumulMaxima[i].Pos--;
					else break;
				}
			}

			//searching maxima has resulted in a disarray of the vector
			//sort ascendingly
			accumulMaxima.Sort();
		}

	
		/// <summary>
		/// Determines the real local maximum value based on the two largest classes found by this algorithm, which uses the local maxima information and the ones in the
		/// neighbourhood.
		/// for each accumulation maximum do
		///		count = number of classes with a larger amount than 0.25 * (the amount of the accumulation maximum class)
		///		for each class in the neighbourhood do
		///			add class to accumulation maximum
		///		done 
		///		Counter = 1
		///		while counter <= N do
		///			nb = classNumber - counter
		///			nn = classNumber + counter
		///			if there is neither a member of nb nor nn
		///				then exit while
		///			if nb is a member of class and nb is less or equal the number of elements in class nb
		///				then add class to classes
		///			if nn is a member of class and nn is less or equal the number of elements in nn-1 then
		///				add nn to class
		///		done
		/// 
		/// </summary>
		void DetermineAverages ()
		{
			CoordCollection coords; //temporally needed vector of coordinate pairs

			//i.e. allowed neighbourhood = 7 for 100 classes = 1% of all the classes!
			int maxNeighbourhood = 1 + numClasses/8;
			for (int i = 0; i < accumulMaxima.Count; i++)
			{
				int maxNdx = accumulMaxima[i].Pos;

				//number of elements per class has to be larger than this, so that the class
				//neighbour is taken into account for the variance computation
				double numForNeighbourAdding = 0.25 * coordsClasses[maxNdx].Count; 

				//ok, first we push the elements of the corr. class into the acc. max. class
				coords = coordsClasses[maxNdx];
				// The peak's own class is always gathered first. Its count is positive from the
				// search, so Average below never sees an empty list.
				CollectNeiOfAccClass(coords, accumulMaxima[i]);
				//now, if there are classes characterized by a similar number of elements 
				//in the neighborhood of the acc. max. we also add them - so we build a 
				//lager class - that associates the object elements but does not
				//include the background...
				for (int j = 1; !(j > maxNeighbourhood); j++)
				{
					// Widening stops when neither side reaches 25% of the peak class, or after
					// maxNeighbourhood steps. For example, 100 classes allow 1 + 12 = 13 steps.
					int nb = maxNdx - j;
					int nn = maxNdx + j;

					//check if one the classes in the neighborhood or the one including the max still an element
					//if not - we are in the middle of the background - we have to stop
					if ((nb<0 || coordsClasses[nb].Count < numForNeighbourAdding) && 
						(nn>=numClasses || coordsClasses[nn].Count < numForNeighbourAdding))
					{
						break;
					}

					//we add the class to the number of dichotomy colors (which can be sorted) if the neighbour class contains 
					//more than 25 % of the max class elements - in the other case we assume that there is a
					//to few number of elements in the class to validate the neighbourhood - so we ignore it...
					//we tolerate an ascending or descending number of elements in the classes if the neighbourhood
					//exists i.e. the neighbourhood (the ascending ... has to be monotone
					if(nb>=0 && !(coordsClasses[nb].Count > coordsClasses[nb+1].Count))
						CollectNeiOfAccClass(coordsClasses[nb], accumulMaxima[i]);
                    // A neighbour is taken only if it is not larger than the class next to it
                    // toward the peak, so gathering follows the slope down. The 25% limit ends the
                    // loop only when both sides fall below it, so one side may still add a smaller
                    // class.
                    if(nn<numClasses && !(coordsClasses[nn].Count > coordsClasses[nn-1].Count))
						CollectNeiOfAccClass(coordsClasses[nn], accumulMaxima[i]);
				}
				//when we have reached here, the accmax. class includes the foreground of the colors - so we refine it using the variance...
				
				//compute the avg of the foreground
				accumulMaxima[i].Yav = accumulMaxima[i].Yvec.Average();

				//if the accmax class is not trivial ...... the accmax class might only be its maxima, this might result in zero variance... we do not want this
				if(accumulMaxima[i].Count > 1)
				{
					accumulMaxima[i].Var = MathFunctions.Variance<int>(accumulMaxima[i].Yvec, accumulMaxima[i].Yav);
					// The 0.01 floor keeps ComputeSeparationConfidence from dividing by zero.
					if(accumulMaxima[i].Var < 0.01) accumulMaxima[i].Var = 0.01;
                } 
				else accumulMaxima[i].Var = 1.5; //a trivial accmax gets just a variance of 1.5 ( which is the discretisation rounding error )
			}
		}
		
		/// <summary>
		/// adds the coordinates of a class to the accumulation maximum
		/// </summary>
		int CollectNeiOfAccClass (CoordCollection coords, AccumulationMaximum accumulMax)
		{
			// Appends the coordinates. The same class can be added to several peaks when their
			// neighbourhoods overlap.
			for (int j = 0; j < coords.Count; j++)
			{
				accumulMax.Xvec.Add(coords.XCoords[j]);
				accumulMax.Yvec.Add(coords.YCoords[j]);
			}
			return coords.Count;
		}

		#endregion Methods
	}
}

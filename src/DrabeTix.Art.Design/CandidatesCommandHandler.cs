/*
 * Handles the candidate commands for delete-all and for first, previous, next, last and
 * next-for-training navigation. Each command URI has two methods: a CommandHandler that acts on
 * ArtClientManager.CandidatesBinding and a CommandUIHandler that decides whether the command is
 * enabled. Both methods mark the args as handled. The base constructor registers the instance with
 * the command broker. Next-for-training looks forward from the current position for a candidate
 * whose ConfidenceOk is false, and wraps to the first such candidate when none follows.
 */
using System;

using DrabeTix.ArtClient;
using DrabeTix.Ide;

namespace DrabeTix.Art.Design
{
    internal class CandidatesCommandHandler : CommandHandlerBase
    {
        /// <summary>
        /// Used only to disable delete-all while an operation is busy.
        /// </summary>
        IBusyOperator busyOperator;

        public CandidatesCommandHandler(ArtClientManager artClientManager, IBusyOperator busyOperator)
            : base(artClientManager)
        {
            this.busyOperator = busyOperator;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/DeleteAll", CommandHandlerType.Local)]
        protected void OnCandidateDeleteAll(object sender, CommandRoutedEventArgs args)
        {
            ArtClientManager.CandidatesBinding.Clear();
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/DeleteAll", CommandHandlerType.Local)]
        protected void OnCandidateDeleteAll(object sender, CommandUIEventArgs args)
        {
            // The null check must come before Candidates.Count, which dereferences the data
            // source.
            args.Enabled = ArtClientManager.CandidateDataSource != null && !busyOperator.IsBusy && ArtClientManager.CandidateDataSource.Candidates.Count > 0;
            args.Handled = true;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/First", CommandHandlerType.Local)]
        protected void OnCandidateFirst(object sender, CommandRoutedEventArgs args)
        {
            ArtClientManager.CandidatesBinding.MoveFirst();
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/First", CommandHandlerType.Local)]
        protected void OnCandidateFirst(object sender, CommandUIEventArgs args)
        {
            // First and Prev share this condition, which is true only when the position is past
            // index 0; with Count 3 and Position 0 both commands are disabled.
            args.Enabled = ArtClientManager.CandidatesBinding != null && ArtClientManager.CandidatesBinding.Count > 0 && ArtClientManager.CandidatesBinding.Position > 0;
            args.Handled = true;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/Prev", CommandHandlerType.Local)]
        protected void OnCandidatePrev(object sender, CommandRoutedEventArgs args)
        {
            ArtClientManager.CandidatesBinding.MovePrevious();
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/Prev", CommandHandlerType.Local)]
        protected void OnCandidatePrev(object sender, CommandUIEventArgs args)
        {
            args.Enabled = ArtClientManager.CandidatesBinding != null && ArtClientManager.CandidatesBinding.Count > 0 && ArtClientManager.CandidatesBinding.Position > 0;
            args.Handled = true;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/Next", CommandHandlerType.Local)]
        protected void OnCandidateNext(object sender, CommandRoutedEventArgs args)
        {
            ArtClientManager.CandidatesBinding.MoveNext();
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/Next", CommandHandlerType.Local)]
        protected void OnCandidateNext(object sender, CommandUIEventArgs args)
        {
            // Next and Last need a candidate after the current one: with Count 3 and Position 2
            // the test is 2 < 2, so both are disabled.
            args.Enabled = ArtClientManager.CandidatesBinding != null && ArtClientManager.CandidatesBinding.Count > 0 &&
                ArtClientManager.CandidatesBinding.Position < ArtClientManager.CandidatesBinding.Count - 1;
            args.Handled = true;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/NextTraining", CommandHandlerType.Local)]
        protected void OnCandidateNextForTraining(object sender, CommandRoutedEventArgs args)
        {
            // The forward search runs first; the fallback wraps to the first low-confidence
            // candidate in the whole list, which can be the current candidate itself.
            CandidateBindingViewProxy nextCandidate = GetNextCandidateForTraining();

            if (nextCandidate == null)
            {
                nextCandidate = GetFirstCandidateForTraining();
            }
            if (nextCandidate != null)
            {
                // The position is set by looking up the found proxy's index in CandidatesBinding.
                ArtClientManager.CandidatesBinding.Position = ArtClientManager.CandidatesBinding.IndexOf(nextCandidate);
            }
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/NextTraining", CommandHandlerType.Local)]
        protected void OnCandidateNextForTraining(object sender, CommandUIEventArgs args)
        {
            args.Handled = true;
            args.Enabled = ArtClientManager.CandidatesBinding != null && ArtClientManager.CandidatesBinding.Count > 0;
            // The wrap-around case is enabled only when it would move somewhere. Suppose only
            // index 0 has ConfidenceOk false and the current position is 0. The forward search
            // from index 1 finds nothing, and the first candidate is the current one, so the
            // command is disabled.
            args.Enabled = args.Enabled && ((GetNextCandidateForTraining() != null) || ((GetFirstCandidateForTraining() != null) &&
                (GetFirstCandidateForTraining() != ArtClientManager.CandidateDataSource.CurrentCandidate)));
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/Last", CommandHandlerType.Local)]
        protected void OnCandidateLast(object sender, CommandRoutedEventArgs args)
        {
            ArtClientManager.CandidatesBinding.MoveLast();
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/Last", CommandHandlerType.Local)]
        protected void OnCandidateLast(object sender, CommandUIEventArgs args)
        {
            args.Enabled = ArtClientManager.CandidatesBinding != null && ArtClientManager.CandidatesBinding.Count > 0 &&
                ArtClientManager.CandidatesBinding.Position < ArtClientManager.CandidatesBinding.Count - 1;
            args.Handled = true;
        }

        private CandidateBindingViewProxy GetNextCandidateForTraining()
        {
            // The scan starts at Position + 1, so the current candidate is never returned; a
            // Position of -1 starts the scan at index 0.
            int currentPositin = ArtClientManager.CandidateDataSource.CandidateBindingSource.Position;

            for (int ptr = currentPositin + 1; ptr < ArtClientManager.CandidateDataSource.CandidateBindingSource.Count; ptr++)
            {
                // The as cast skips entries that are not CandidateBindingViewProxy.
                CandidateBindingViewProxy candidate = ArtClientManager.CandidateDataSource.CandidateBindingSource[ptr] as CandidateBindingViewProxy;

                if ((candidate != null) && !candidate.ConfidenceOk)
                {
                    return candidate;
                }
            }
            return null;
        }

        private CandidateBindingViewProxy GetFirstCandidateForTraining()
        {
            // Unlike the forward scan, this foreach casts every item to CandidateBindingViewProxy.
            foreach (CandidateBindingViewProxy candidate in ArtClientManager.CandidateDataSource.CandidateBindingSource)
            {
                if (!candidate.ConfidenceOk)
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}

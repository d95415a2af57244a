/*
 * Keeps categories, documents and a sorted feature index, where each document's and each
 * category's ID equals its position in its list. AddDocument assigns the category, can drop
 * conflicting duplicates, and records each feature against the new document ID. MatchFeature looks
 * a term up exactly or, failing that, by edit distance to its sorted neighbours. Removing a
 * document or category shifts every later ID down by one so the position rule still holds, and the
 * category-name map is rewritten to match. A category's DocumentCount and ActiveDocumentCount
 * count only active documents, and activation and deactivation adjust both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.Act.Core {
    [Serializable]
    class InvertedIndex {
        /// <summary>
        /// Position in this list equals CategoryReference.ID, and RemoveCategory renumbers the
        /// entries to keep that true.
        /// </summary>
        internal List<CategoryReference> Categories = new List<CategoryReference>();
        /// <summary>
        /// Position equals DocumentReference.ID, and feature entries hold these IDs as ushort, so
        /// HasActiveDocuments indexes this list with them directly.
        /// </summary>
        internal List<DocumentReference> Documents = new List<DocumentReference>();
        internal Features Features = new Features();
        /// <summary>
        /// Maps a category name to its index in Categories and is kept in step by AddCategory and
        /// RemoveCategory.
        /// </summary>
        private Dictionary<string, int> CategoryNameMap = new Dictionary<string, int>();
        /// <summary>
        /// Counts only documents whose IsActive is set; AddDocument, RemoveDocument,
        /// DeactivateDocument and ActivateDocument adjust it and Clear resets it.
        /// </summary>
        long activeDocumentCount = 0;

        internal long ActiveDocumentCount {
            get { return activeDocumentCount; }
            set { activeDocumentCount = value; }
        }

        /// <summary>
        /// Counts categories with at least one active document, so a category whose members are all
        /// deactivated is not counted.
        /// </summary>
        internal int GetNonEmptyCategoryCount() {
            int result = 0;
            foreach (CategoryReference category in Categories) {
                if (category.DocumentCount > 0) {
                    result += 1;
                }
            }
            return result;
        }

        internal void Clear() {
            Categories.Clear();
            Documents.Clear();
            Features.Clear();
            CategoryNameMap.Clear();
            activeDocumentCount = 0;
        }

        /// <summary>
        /// Returns -1 for an unknown name instead of throwing, which AddCategory relies on to
        /// decide whether to create the category.
        /// </summary>
        internal int GetCategoryID(string categoryName) {
            if (CategoryNameMap.ContainsKey(categoryName)) {
                return CategoryNameMap[categoryName];
            }
            else {
                return -1;
            }
        }

        internal int AddCategory(string categoryName) {
            int result = GetCategoryID(categoryName);
            if (result >= 0) {
                return result;
            }
            CategoryReference category = new DrabeTix.Act.Core.CategoryReference();
            category.Name = categoryName;
            Categories.Add(category);
            // The ID is set after Add so that it equals the new entry's position, e.g. the third
            // category gets ID 2.
            category.ID = Categories.Count - 1;
            CategoryNameMap.Add(category.Name, category.ID);
            return category.ID;
        }

        /// <summary>
        /// Returns the new document's ID, or -1 when the doublet check removed a conflicting
        /// document instead of adding this one.
        /// </summary>
        internal int AddDocument(string categoryName, string documentName, ClassificationInput classificationInput, List<FeatureStart> features, bool checkForDoublets) {
            DocumentReference document = new DocumentReference();
            document.CategoryName = categoryName;
            document.Name = documentName;
            document.ClassificationInput = classificationInput;
            document.CategoryId = AddCategory(categoryName);
            document.ID = Documents.Count;
            // With checkForDoublets, a document whose content already exists under a different
            // category removes that earlier document and is not added itself, so neither
            // conflicting copy stays in the index.
            if (checkForDoublets) {
                int probDoublet = IsDoubletTo(document);
                if (probDoublet >= 0) {
                    // found doublet - remove DOCUMENT
                    RemoveDocument(probDoublet);
                    return -1;
                }
            }
            // Adding at the end makes the position match the ID set above, which was
            // Documents.Count before the add.
            Documents.Add(document);
            activeDocumentCount += 1;
            Categories[document.CategoryId].DocumentCount += 1;
            // Features are keyed by their ToString text, and each occurrence adds this document's
            // ID to that feature's list.
            foreach (FeatureStart feature in features) {
                AddFeature(feature.ToString(), document.ID);
            }
            return document.ID;
        }

        /// <summary>
        /// Linear scan in which only equal content under another category counts, so the same
        /// content under the same category is never reported.
        /// </summary>
        private int IsDoubletTo(DocumentReference document) {
            foreach (DocumentReference knownDocument in Documents) {
                if (document.CategoryId != knownDocument.CategoryId) {
                    if (document.ClassificationInput.Content == knownDocument.ClassificationInput.Content) {
                        return knownDocument.ID;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves a named document to another category and creates the target if needed; throws
        /// ArgumentOutOfRangeException for an unknown name.
        /// </summary>
        internal void ModifyDocument(string documentName, string newCategoryName) {
            int documentId = GetDocumentIdByName(documentName);
            if (documentId < 0) {
                throw new ArgumentOutOfRangeException("Document with name [" + documentName + " not existing.");
            }
            DocumentReference document = Documents[documentId];

            CategoryReference oldCategory = Categories[document.CategoryId];
            // The old category counted only active documents, so only an active one is subtracted
            // here.
            if (document.IsActive) {
                oldCategory.DocumentCount--;
            }
            // The old category is dropped only if this document is its sole member, active or not;
            // RemoveCategory then shifts later category IDs, which is why the new category ID is
            // looked up afterwards.
            if (oldCategory.DocumentCount == 0 && GetMembers(oldCategory).Count == 1) {
                RemoveCategory(document.CategoryId);
            }
            document = Documents[documentId];

            int newCategory = AddCategory(newCategoryName);
            document.CategoryId = newCategory;
            document.CategoryName = newCategoryName;
            // An inactive document is moved without changing the new category's count.
            if (document.IsActive) {
                Categories[document.CategoryId].DocumentCount += 1;
            }
        }

        internal void RemoveDocument(string documentName) {
            int documentId = GetDocumentIdByName(documentName);
            if (documentId < 0) {
                throw new ArgumentOutOfRangeException("documentName", "Document with name [" + documentName + "] not existing.");
            }
            RemoveDocument(documentId);
        }

        /// <summary>
        /// Removing by ID shifts every later document's ID down by one, so callers holding IDs
        /// above documentID must allow for the shift.
        /// </summary>
        internal void RemoveDocument(int documentID) {
            if (documentID < 0) {
                throw new ArgumentOutOfRangeException("documentID", "Document with ID [" + documentID.ToString(CultureInfo.InvariantCulture) + "] not existing.");
            }
            DocumentReference document = Documents[documentID];

            CategoryReference category = Categories[document.CategoryId];
            if (document.IsActive) {
                activeDocumentCount--;
                category.DocumentCount--;
            }
            //Remove document with id in features list
            Features.RemoveDocumentId((ushort)documentID);

            // The category is removed once it has no documents left; DocumentCount excludes
            // deactivated members, so those are counted among its members as well.
            if (category.DocumentCount == 0 && GetMembers(category).Count == 1) {
                RemoveCategory(document.CategoryId);
            }
            document = Documents[documentID];

            Documents.Remove(document);
            // Renumbers the documents after the removed one so that each ID again equals its
            // position, e.g. removing ID 2 out of five turns IDs 3 and 4 into 2 and 3.
            for (int i = documentID; i < Documents.Count; i++) {
                document = Documents[i];
                document.ID--;
            }
        }

        /// <summary>
        /// Documents still assigned to categoryID are left unchanged, so callers remove or reassign
        /// that category's last document. Example: removing ID 1 from A(0), B(1), C(2) leaves A(0)
        /// and C(1), and the documents of C move from category 2 to 1.
        /// </summary>
        internal void RemoveCategory(int categoryID) {
            if (categoryID < 0) {
                throw new ArgumentOutOfRangeException("Category with ID [" + categoryID.ToString(CultureInfo.InvariantCulture) + "] not existing.");
            }
            // The name entry is removed first, while the index still points at the category being
            // removed.
            CategoryNameMap.Remove(Categories[categoryID].Name);

            //Remove category from categories list
            Categories.RemoveAt(categoryID);
            //Update CategoryNameMap for all categories after categoryID
            for (int i = categoryID; i < Categories.Count; i++) {
                CategoryReference categoryReference = Categories[i];
                categoryReference.ID--;
                CategoryNameMap[categoryReference.Name] = categoryReference.ID;
            }
            //Update categoryID for all documents after categoryID
            foreach (DocumentReference documentReference in Documents) {
                if (documentReference.CategoryId > categoryID) {
                    documentReference.CategoryId--;
                }
            }
        }

        /// <summary>
        /// Sums the length of every feature's document list, giving the total number of
        /// feature-document postings.
        /// </summary>
        internal long getVolume() {
            long featureCount = Features.Count;
            long result = 0;
            for (int i = 0; i < featureCount; i++) {
                Feature feature = Features[i];
                result += feature.Documents.Length;
            }
            return result;
        }

        /// <summary>
        /// When false, MatchFeature returns only an exact match that still has an active document.
        /// </summary>
        internal bool doFuzzyLookup = true;
        /// <summary>
        /// Allows an edit distance of up to (1 - 0.7) times the looked-up term's length, e.g. 3
        /// edits for a 10-character term.
        /// </summary>
        double relSimilarity = 0.7;
        /// <summary>
        /// An edit distance at or below this is accepted whatever the term's length.
        /// </summary>
        int absSimilarity = 1;
        /// <summary>
        /// Returns the feature equal to the term if it has an active document. Otherwise, with
        /// fuzzy lookup on, it returns whichever of the nearest active features above and below in
        /// sorted order is closer by Levenshtein distance, provided that distance is within the
        /// limits below, or null.
        /// </summary>
        internal Feature MatchFeature(string feature) {
            int searchResult;
            Feature f = new Feature(feature);
            //Search features for feature with binary search;
            searchResult = Features.BinarySearch(f);

            if (searchResult >= 0) {
                Feature matchFeature = Features[searchResult];
                if (HasActiveDocuments(matchFeature)) {
                    return matchFeature;
                }
                else {
                    // An exact match without active documents is turned negative so that the
                    // complement below restores its index, and the neighbour scan starts at it.
                    searchResult = ~searchResult;
                }
            }

            if (!doFuzzyLookup) {
                return null;
            }

            if (Features.Count > 0) {
                Feature higherFeature = null;
                Feature lowerFeature = null;
                // Now either the exact index or the insertion point; the upward scan begins here
                // and the downward scan begins just before it.
                searchResult = ~searchResult;
                if (searchResult < Features.Count) {
                    for (int i = searchResult; i < Features.Count; i++) {
                        if (HasActiveDocuments(Features[i])) {
                            higherFeature = Features[i];
                            break;
                        }
                    }
                    if (searchResult > 0) {
                        for (int i = searchResult - 1; i >= 0; i--) {
                            if (HasActiveDocuments(Features[i])) {
                                lowerFeature = Features[i];
                                break;
                            }
                        }
                    }
                }
                else {
                    // The term sorts after every feature, so only a lower neighbour can exist.
                    for (int i = Features.Count - 1; i >= 0; i--) {
                        if (HasActiveDocuments(Features[i])) {
                            lowerFeature = Features[i];
                            break;
                        }
                    }
                }
                // -1 marks that no neighbour has been measured yet. If neither neighbour exists it
                // stays -1 and foundFeature stays null, so null is returned below.
                int similarity = -1;
                Feature foundFeature = null;
                if (higherFeature != null) {
                    int distance = Levenshtein.Match(feature, higherFeature.Value);
                    if ((similarity < 0) || (distance < similarity)) {
                        similarity = distance;
                        foundFeature = higherFeature;
                    }
                }
                if (lowerFeature != null) {
                    int distance = Levenshtein.Match(feature, lowerFeature.Value);
                    // The strict less-than means a tie keeps the higher neighbour.
                    if ((similarity < 0) || (distance < similarity)) {
                        similarity = distance;
                        foundFeature = lowerFeature;
                    }
                }

                // Example: for "hause" (length 5) the limit is 1.5, so a neighbour "house" at
                // distance 1 is returned.
                if (similarity <= ((1.0 - relSimilarity) * feature.Length)) {
                    return foundFeature;
                }
                
                // Lets short terms match with one edit, e.g. a 2-character term whose relative
                // limit is only 0.6.
                if (similarity <= absSimilarity) {
                    return foundFeature;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing for an inactive document; otherwise lowers both the active total and the
        /// category's DocumentCount by one.
        /// </summary>
        internal void DeactivateDocument(int documentId) {
            DocumentReference document = Documents[documentId];
            if (!document.IsActive) {
                return;
            }
            document.IsActive = false;
            activeDocumentCount--;
            Categories[document.CategoryId].DocumentCount -= 1;
        }

        /// <summary>
        /// Mirror of DeactivateDocument; calling it on an active document changes nothing.
        /// </summary>
        internal void ActivateDocument(int documentId) {
            DocumentReference document = Documents[documentId];
            if (document.IsActive) {
                return;
            }
            document.IsActive = true;
            activeDocumentCount++;
            Categories[document.CategoryId].DocumentCount += 1;
        }

        /// <summary>
        /// Includes deactivated documents, unlike CategoryReference.DocumentCount, and scans all
        /// documents linearly.
        /// </summary>
        public List<DocumentReference> GetMembers(CategoryReference category) {
            List<DocumentReference> member = new List<DocumentReference>();
            foreach (DocumentReference documentReference in Documents) {
                if (documentReference.CategoryId == category.ID) {
                    member.Add(documentReference);
                }
            }
            return member;
        }

        /// <summary>
        /// Returns the first document with this name, or -1; both removal and modification find
        /// documents through it.
        /// </summary>
        private int GetDocumentIdByName(string documentName) {
            foreach (DocumentReference documentReference in Documents) {
                if (documentReference.Name == documentName) {
                    return documentReference.ID;
                }
            }
            return -1;
        }

        /// <summary>
        /// Keeps Features sorted: an existing feature is reused at its found index, a new one is
        /// inserted at the complement of the search result, and the document ID is then recorded at
        /// that index.
        /// </summary>
        private void AddFeature(string featureString, int documentId) {
            Feature feature = new Feature(featureString);
            int searchResult = Features.BinarySearch(feature);
            if (searchResult >= 0) {
                feature = Features[searchResult];
            } else {
                searchResult = ~searchResult;
                Features.Insert(searchResult, feature);
            }
            Features.InsertDocumentId(searchResult, (ushort)documentId);
        }

        /// <summary>
        /// Returns true as soon as one listed document is active; an empty list gives false.
        /// </summary>
        private bool HasActiveDocuments(Feature feature) {
            foreach (ushort documentId in feature.Documents) {
                if (Documents[documentId].IsActive) {
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * These handlers each take a request JObject, read named parameters from it, call the model and
 * business-logic layers, and wrap the outcome in an AbstractMessageHandlerResponse tagged with the
 * handler's own name through nameof. They cover the UOM thickness and unit-of-measure setup
 * tables, composite products, product log queries, price tagging, deactivations and costs. Save
 * handlers follow one path: JSON model, GenerateModel, Save, then either a fresh JSON model built
 * from the saved object or the OperationResponseList from Save. Get and delete handlers first look
 * the record up by seqnum and report a not-found error when the lookup gives null. No handler
 * reads or writes fields of the class, so each call depends only on its request and the model
 * layer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.BusinessLogic.Products;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Flags;
using Rfms.BusinessLogic.Products;
using Rfms.Model.Common;
using PriceTag = Rfms.Model.Common.PriceTag;
using Rfms.Model.GridDataSources;
using Rfms.Model.Find.Product;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region relating to uomThickness Setup table
        /// <summary>
        /// Reads a UOMThicknessJsonModel from the uomThicknessModel parameter, turns it into a
        /// model with GenerateModel and saves it. On success the reply carries a new
        /// UOMThicknessJsonModel built from the same model object Save was called on, so any values
        /// Save sets on that object reach the caller; on failure the OperationResponseList from
        /// Save is passed back.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UOMThicknessSaveRecord(JObject jObject)
        {
            // Starts as null, but every branch below assigns it, so the method never returns null.
            AbstractMessageHandlerResponse response = null;

            // The null default, cast to the JSON model type, fixes the generic type for
            // GetParameter; a null result leads to the "no record provided" error instead of a
            // conversion attempt.
            UOMThicknessJsonModel uomThicknessJsonModel = GetParameter(ParameterNames.uomThicknessModel, jObject, (UOMThicknessJsonModel)null);

            if (uomThicknessJsonModel != null)
            {
                Rfms.Model.Common.UOMThickness uomThickness = uomThicknessJsonModel.GenerateModel();
                // A null from GenerateModel is reported as an error here, so Save is never called
                // on a null model.
                if (uomThickness != null)
                {
                    Rfms.Model.OperationResponseList savedResponse = uomThickness.Save();

                    // Only IsError picks the branch; on failure the list from Save is forwarded as
                    // it is, wrapped in OperationResponseListJsonModel.
                    if (!savedResponse.IsError)
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessSaveRecord), false, new UOMThicknessJsonModel(uomThickness));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(savedResponse));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read uomThickness table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "no uomThickness record provided (null)"));
            }
            return response;
        }

        /// <summary>
        /// Deletes one thickness record, looked up by its seqnum. The repairHistoricalIfNecessary
        /// flag is read with false as the default and forwarded to Delete unchanged. On success the
        /// reply is a fixed message, not the deleted record.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UOMThicknessDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // With 0 passed as the default, a request with no seqnum looks up seqnum 0; if Get
            // returns null for it, the reply is the not-found error.
            int uthkSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);
            bool repairHistoricalIfNecessary = GetParameter(ParameterNames.repairHistoricalIfNecessary, jObject, false);

            Rfms.Model.Common.UOMThickness uomThickness = Rfms.Model.Common.UOMThickness.Get(uthkSeqnum);
            if (uomThickness != null)
            {
                // The record must exist before Delete is called; the not-found branch below never
                // reaches the model layer.
                Rfms.Model.OperationResponseList deleteResponse = uomThickness.Delete(repairHistoricalIfNecessary);
                if (!deleteResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted uomThickness setup record"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(deleteResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "uomThickness record was not found"));
            }
            return response;
        }

        /// <summary>
        /// Same lookup as the delete handler, but it returns straight from each branch instead of
        /// going through a response variable.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UOMThicknessGetRecord(JObject jObject)
        {
            int uthkSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);
            Rfms.Model.Common.UOMThickness uomThickness = Rfms.Model.Common.UOMThickness.Get(uthkSeqnum);
            if (uomThickness != null)
            {
                return new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessGetRecord), false, new UOMThicknessJsonModel(uomThickness));
            }
            else
            {
                return new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessGetRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "uomThickness set up record was not found"));
            }
        }

        /// <summary>
        /// Converts every record from UOMThickness.List in the order the list gives them. An empty
        /// table yields an empty list with the false flag, not an error response.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UOMThicknessListRecords(JObject jObject)
        {
            List<UOMThicknessJsonModel> response = new List<UOMThicknessJsonModel>();

            foreach (Rfms.Model.Common.UOMThickness uomThickness in Rfms.Model.Common.UOMThickness.List())
            {
                response.Add(new UOMThicknessJsonModel(uomThickness));
            }

            return new AbstractMessageHandlerResponse(nameof(Product_UOMThicknessListRecords), false, response);
        }
        #endregion

        #region relating to UnitOfMeasure Setup table

        /// <summary>
        /// Same flow as the thickness save handler, but it reads the unitOfMeasureModel parameter
        /// and returns a UnitOfMeasureJsonModel built from the saved object.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UnitOfMeasureSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            UnitOfMeasureJsonModel unitOfMeasureJsonModel = GetParameter(ParameterNames.unitOfMeasureModel, jObject, (UnitOfMeasureJsonModel)null);

            if (unitOfMeasureJsonModel != null)
            {
                Rfms.Model.Common.UnitOfMeasure unitOfMeasure = unitOfMeasureJsonModel.GenerateModel();
                // A null model from GenerateModel stops the save and returns the "could not read
                // UnitOfMeasure table" error.
                if (unitOfMeasure != null)
                {
                    Rfms.Model.OperationResponseList savedResponse = unitOfMeasure.Save();

                    if (!savedResponse.IsError)
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureSaveRecord), false, new UnitOfMeasureJsonModel(unitOfMeasure));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(savedResponse));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read UnitOfMeasure table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "no UnitOfMeasure record provided (null)"));
            }
            return response;
        }

        /// <summary>
        /// Deletes a unit-of-measure record by seqnum; repairHistoricalIfNecessary defaults to
        /// false and goes straight into Delete.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UnitOfMeasureDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int uomSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);
            bool repairHistoricalIfNecessary = GetParameter(ParameterNames.repairHistoricalIfNecessary, jObject, false);

            // A missing seqnum becomes 0; a null result from Get gives the not-found error without
            // calling Delete.
            Rfms.Model.Common.UnitOfMeasure unitOfMeasure = Rfms.Model.Common.UnitOfMeasure.Get(uomSeqnum);
            if (unitOfMeasure != null)
            {
                Rfms.Model.OperationResponseList deleteResponse = unitOfMeasure.Delete(repairHistoricalIfNecessary);
                if (!deleteResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted UnitOfMeasure setup record"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(deleteResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "UnitOfMeasure record was not found"));
            }
            return response;
        }

        /// <summary>
        /// Returns one unit-of-measure record as a UnitOfMeasureJsonModel, or a not-found error
        /// when Get returns null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UnitOfMeasureGetRecord(JObject jObject)
        {
            int uomSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);
            Rfms.Model.Common.UnitOfMeasure unitOfMeasure = Rfms.Model.Common.UnitOfMeasure.Get(uomSeqnum);
            if (unitOfMeasure != null)
            {
                return new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureGetRecord), false, new UnitOfMeasureJsonModel(unitOfMeasure));
            }
            else
            {
                return new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureGetRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "UnitOfMeasure set up record was not found"));
            }
        }

        /// <summary>
        /// An empty UnitOfMeasure.List gives an empty, non-error list rather than a failure
        /// message.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_UnitOfMeasureListRecords(JObject jObject)
        {
            List<UnitOfMeasureJsonModel> response = new List<UnitOfMeasureJsonModel>();

            foreach (Rfms.Model.Common.UnitOfMeasure unitOfMeasure in Rfms.Model.Common.UnitOfMeasure.List())
            {
                response.Add(new UnitOfMeasureJsonModel(unitOfMeasure));
            }

            return new AbstractMessageHandlerResponse(nameof(Product_UnitOfMeasureListRecords), false, response);
        }
        #endregion

        #region otherProducts

        /// <summary>
        /// Loads a composite Product by seqnum and returns it as a ProductCompositeJsonModel, or a
        /// not-found error when Get gives null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductGetRecord(JObject jObject)
        {
            int prodSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);
            Rfms.Model.Composite.Product multiProduct = Rfms.Model.Composite.Product.Get(prodSeqnum);
            if (multiProduct != null)
            {
                return new AbstractMessageHandlerResponse(nameof(Product_ProductGetRecord), false, new ProductCompositeJsonModel(multiProduct));
            }
            else
            {
                return new AbstractMessageHandlerResponse(nameof(Product_ProductGetRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "Product record was not found"));
            }
        }


        /// <summary>
        /// Fetches several composite products from a list of ProductRefreshJsonModel entries read
        /// from the prods parameter. The request passes three stages, each with its own error
        /// message: the list must be present and non-empty, GenerateModel must yield at least one
        /// ProductSequenceNumber, and at least one product must remain after ValidProducts. For
        /// example, three entries that convert to three seqnums, one of which ValidProducts drops,
        /// give a reply of two products.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductList(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;

            List<Rfms.JsonModel.Find.ProductRefreshJsonModel> itemsToSelect = GetParameter(ParameterNames.prods, jObject, (List<ProductRefreshJsonModel>)null);
            // Both a null list and an empty list lead to the "could not read Json data" error.
            if (itemsToSelect != null && itemsToSelect.Count > 0)
            {
                // The entries are converted in one call; if the result is empty, no product lookup
                // is made.
                List<Rfms.BusinessLogic.Products.ProductSequenceNumber> seqNums = ProductRefreshJsonModel.GenerateModel(itemsToSelect);
                if (seqNums.Count > 0)
                {
                    List<Rfms.Model.Composite.Product> products = Rfms.Model.Composite.Product.Get(seqNums);
                    // ValidProducts replaces the fetched list, so the reply may hold fewer
                    // products than were requested, and an emptied list gives the "no applicable
                    // records" error.
                    products = Rfms.Model.Composite.Product.ValidProducts(products);
                    if (products.Count > 0)
                    {
                        List<ProductCompositeJsonModel> results = new List<ProductCompositeJsonModel>();
                        foreach (Rfms.Model.Composite.Product product in products)
                        {
                            results.Add(new ProductCompositeJsonModel(product));
                        }


                        // The success path returns here directly; every error path assigns
                        // response and falls through to the final return.
                        return new AbstractMessageHandlerResponse(nameof(Product_ProductList), false, results);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_ProductList), new Rfms.JsonModel.OperationResponseListJsonModel(true, "no applicable records to retrieve"));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProductList), new Rfms.JsonModel.OperationResponseListJsonModel(true, "no data to retrieve"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductList), new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read Json data"));
            }

            return response;
        }

        /// <summary>
        /// Deletes one composite product by seqnum. Unlike the setup-table deletes, it reads no
        /// repairHistoricalIfNecessary flag and calls Delete with no arguments.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int prodSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);
            // A missing seqnum becomes 0; a null product gives the not-found error, and Delete is
            // not called.
            Rfms.Model.Composite.Product multiProduct = Rfms.Model.Composite.Product.Get(prodSeqnum);
            if (multiProduct != null)
            {
                Rfms.Model.OperationResponseList deleteResponse = multiProduct.Delete();
                if (!deleteResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProductDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted product record"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProductDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(deleteResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductDeleteRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "product record was not found"));
            }
            return response;
        }

        /// <summary>
        /// Saves a composite product read from the model parameter. On success it replies with a
        /// ProductCompositeJsonModel built from the saved object; otherwise it returns the save
        /// errors.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ProductCompositeJsonModel productJsonModel = GetParameter(ParameterNames.model, jObject, (ProductCompositeJsonModel)null);

            if (productJsonModel != null)
            {
                // A null result from GenerateModel is reported with the "could not read Product
                // data from database" message, and Save is skipped.
                Rfms.Model.Composite.Product multiProduct = productJsonModel.GenerateModel();
                if (multiProduct != null)
                {
                    Rfms.Model.OperationResponseList savedResponse = multiProduct.Save();

                    if (!savedResponse.IsError)
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_ProductSaveRecord), false, new ProductCompositeJsonModel(multiProduct));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse(nameof(Product_ProductSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(savedResponse));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProductSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read Product data from database"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductSaveRecord), new Rfms.JsonModel.OperationResponseListJsonModel(true, "no Product record provided (null)"));
            }
            return response;
        }

        /// <summary>
        /// Runs a product search described by a ProductFindJsonModel. The productReturnType
        /// parameter chooses between a refresh reply holding data rows and a progressive reply
        /// holding a ProductProgressiveFindJsonModel; refresh is passed as the default when the
        /// parameter is absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            ProductFindJsonModel productFindJsonModel = GetParameter(ParameterNames.productFindModel, jObject, (ProductFindJsonModel)null);

            ProdutQueryReturnType queryReturnType = GetParameter(ParameterNames.productReturnType, jObject, ProdutQueryReturnType.refresh);



            //Regular query snapshot type
            if (productFindJsonModel != null)
            {
                //refresh return type
                switch (queryReturnType)
                {
                    // Conversion, the query and row conversion all run inside the try, so an
                    // exception from any of them becomes the generic error reply below.
                    case ProdutQueryReturnType.refresh:
                        try
                        {
                            ProductFind productFind = productFindJsonModel.GetModel();
                            // Set explicitly to false, unlike Product_QueryDeletableProducts,
                            // which sets it to true on its own ProductFind.
                            productFind.OnlyDeletableProducts = false;

                            //Get the data based off of the find
                            List<ProductFindDataRowJsonModel> productList = new List<ProductFindDataRowJsonModel>();
                            // Each data row is wrapped in a ProductFindDataRowJsonModel, in the
                            // order ProductFindDataRow.List returns them.
                            foreach (ProductFindDataRow productDataRow in ProductFindDataRow.List(productFind))
                            {
                                productList.Add(new ProductFindDataRowJsonModel(productDataRow));
                            }

                            //Create our response
                            response = new AbstractMessageHandlerResponse(nameof(Product_ProductQuery), false, productList);
                            // The same ProductFind used for the query is attached to the response
                            // with AddFilter after the response is built.
                            response.AddFilter(productFind);
                        }
                        catch (Exception)
                        {
                            // The exception is discarded; the caller gets only this fixed message.
                            response = new AbstractMessageHandlerResponse(nameof(Product_ProductQuery), new OperationResponseListJsonModel(true, "Error while retreiving ProductFind records"));
                        }
                        break;

                    //Progessive query return type
                    case ProdutQueryReturnType.progressive:
                        // This branch does not set OnlyDeletableProducts, so it keeps whatever
                        // GetModel produced, and the reply wraps a ProductProgressiveFind instead
                        // of a row list.
                        try
                        {

                            //Get the data based off of the find
                            ProductProgressiveFindJsonModel productProgressiveFind = new ProductProgressiveFindJsonModel(new ProductProgressiveFind(productFindJsonModel.GetModel()));

                            //Create our response
                            response = new AbstractMessageHandlerResponse(nameof(Product_ProductQuery), false, productProgressiveFind);
                        }
                        catch (Exception)
                        {
                            // As in the refresh branch, any exception from GetModel or from
                            // building the progressive find is replaced by this fixed message.
                            response = new AbstractMessageHandlerResponse(nameof(Product_ProductQuery), new OperationResponseListJsonModel(true, "Error while retreiving ProductFind records"));
                        }
                        break;

                    //Invalid type, Error
                    default:
                        // Any enum value other than refresh or progressive ends here.
                        response = new AbstractMessageHandlerResponse(nameof(Product_ProductQuery), new OperationResponseListJsonModel(true, "Invalid return type request type"));
                        break;
                }
            }
            else //error json conversion
            {
                // Reached when the productFindModel parameter yields null; no query is run.
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductQuery), new OperationResponseListJsonModel(true, "Error while converting ProductFindDataRowJsonModel to ProductFind"));
            }

            return response;
        }


        /// <summary>
        /// Deletes every product whose seqnum is in the parameters list through one Product.Delete
        /// call.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductRangeDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            List<int> prodSeqnums = GetParameter(ParameterNames.parameters, jObject, (List<int>)null);
            // A null or empty list gives the "no seqnums to delete" error, and Delete is not
            // called.
            if (prodSeqnums != null && prodSeqnums.Count > 0)
            {
                Rfms.Model.OperationResponseList deleteResponse = Rfms.Model.Composite.Product.Delete(prodSeqnums);
                // The delete result is wrapped and returned whether or not IsError is set, so the
                // caller always receives the full response list from Delete.
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductRangeDelete), new Rfms.JsonModel.OperationResponseListJsonModel(deleteResponse));
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductRangeDelete), new Rfms.JsonModel.OperationResponseListJsonModel(true, "no seqnums to delete"));
            }
            return response;
        }

        /// <summary>
        /// Runs the same kind of search as the refresh query but with OnlyDeletableProducts set to
        /// true. The reply is the ProductFindDataRow list itself, not rows converted to
        /// ProductFindDataRowJsonModel as in Product_ProductQuery.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_QueryDeletableProducts(JObject jObject)
        {
            //Setup response holder
            List<ProductFindDataRow> productResponse = new List<ProductFindDataRow>();
            AbstractMessageHandlerResponse response;

            //Validate the filter object
            ProductFindJsonModel productFindJsonModel = GetParameter(ParameterNames.productFindModel, jObject, (ProductFindJsonModel)null);

            //Do the query
            if (productFindJsonModel != null)
            {
                // A null find model skips the query; the empty list created above is then never
                // used.
                ProductFind productFind = productFindJsonModel.GetModel();
                productFind.OnlyDeletableProducts = true;
                // Replaces the initial empty list with the query result.
                productResponse = ProductFindDataRow.List(productFind);

                response = new AbstractMessageHandlerResponse(nameof(Product_QueryDeletableProducts), false, productResponse);
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_QueryDeletableProducts), new OperationResponseListJsonModel(true, "Error while converting ProductFindDataRowJsonModel to ProductFind"));
            }

            //return reponse
            return response;
        }

        /// <summary>
        /// Reads nothing from the request and calls ProductDeactivation.ApplyProductDeactivations.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ApplyDeactivations(JObject jObject)
        {
            ProductDeactivation.ApplyProductDeactivations();

            // ApplyProductDeactivations returns nothing that is checked here, so the reply is
            // always this non-error message.
            return new AbstractMessageHandlerResponse(nameof(Product_ApplyDeactivations), new OperationResponseListJsonModel(false, "Deactivated Expired Products and Colors"));
        }

        /// <summary>
        /// Applies a range edit read from the rangeEditJsonModel parameter. Update returns a pair:
        /// Item1 is checked for IsError, and Item2 holds the ProductFindDataRow rows returned after
        /// the edit. This gives three outcomes: converted rows, a plain message when no rows come
        /// back, or the error in Item1.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_RangeEdit(JObject jObject)
        {
            AbstractMessageHandlerResponse response;
            RangeEditJsonModel rangeEditJsonModel = new RangeEditJsonModel();

            // The instance created on the line above is replaced by the parameter value, so only
            // this result decides the null check below.
            rangeEditJsonModel = GetParameter(ParameterNames.rangeEditJsonModel, jObject, (RangeEditJsonModel)null);

            if (rangeEditJsonModel != null)
            {
                // GenerateModel and Update are chained, so Update runs on the model built from
                // this request.
                var modelUpdateResponse = rangeEditJsonModel.GenerateModel().Update();

                if (!modelUpdateResponse.Item1.IsError)
                {
                    if (modelUpdateResponse.Item2.Count > 0)
                    {
                        List<ProductFindDataRowJsonModel> foundData = new List<ProductFindDataRowJsonModel>();

                        // Each returned row is wrapped as a ProductFindDataRowJsonModel in the
                        // order Item2 holds them.
                        foreach (ProductFindDataRow dataRow in modelUpdateResponse.Item2)
                        {
                            foundData.Add(new ProductFindDataRowJsonModel(dataRow));
                        }


                        response = new AbstractMessageHandlerResponse(nameof(Product_RangeEdit), false, foundData);
                    }
                    else
                    {
                        // An update with no rows returned is still a non-error reply, with a plain
                        // string as its payload instead of a list.
                        response = new AbstractMessageHandlerResponse(nameof(Product_RangeEdit), false, "No records returned in datarow");
                    }
                }
                else
                {
                    // The error reply uses the constructor with the true flag and passes Item1 as
                    // it is, not wrapped in OperationResponseListJsonModel as in the other
                    // handlers.
                    response = new AbstractMessageHandlerResponse(nameof(Product_RangeEdit), true, modelUpdateResponse.Item1);
                }
            }
            else//error json conversion
            {
                // Reached when the rangeEditJsonModel parameter yields null; no update is run.
                response = new AbstractMessageHandlerResponse(nameof(Product_RangeEdit), new OperationResponseListJsonModel(true, "Error while updatine products"));
            }

            return response;
        }

        /// <summary>
        /// Queries product log records with the ProdLogFindJsonModel from the prodLogFind parameter
        /// and returns the prodlog objects themselves as the payload.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProdLogQuery(JObject jObject)
        {

            AbstractMessageHandlerResponse response;

            ProdLogFindJsonModel prodLogFindJsonModel = GetParameter(ParameterNames.prodLogFind, jObject, (ProdLogFindJsonModel)null);

            List<prodlog> records = new List<prodlog>();

            if (prodLogFindJsonModel != null)
            {
                // The find model is converted with GetModel and passed straight to prodlog.List,
                // which replaces the empty list created above.
                records = prodlog.List(prodLogFindJsonModel.GetModel());

                // An empty result is reported as an error reply, not as an empty list.
                if (records.Count == 0)
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProdLogQuery), new OperationResponseListJsonModel(true, "No product log records returned."));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProdLogQuery), false, records);
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_ProdLogQuery), new OperationResponseListJsonModel(true, "Error retrieving Json data."));
            }

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_TagProductRecord(JObject jObject)
        {
            // An empty list is passed as the default, so a request without parameters reaches the
            // "No records selected" reply below instead of failing on null.
            List<int> prodSeqNumList = GetParameter(paramName: ParameterNames.parameters, jObject: jObject, defaultValue: new List<int>());

            // When the type parameter is absent, TagType.undefined is passed to TagProduct without
            // any check here.
            PriceTag.TagType tagType = GetParameter(ParameterNames.type, jObject, defaultValue: PriceTag.TagType.undefined);

            // Tagging runs only when at least one product seqnum was given.
            if (prodSeqNumList.Count != 0)
            {
                Rfms.Model.OperationResponseList response = PriceTag.TagProduct(prodSeqNumList, tagType);

                // On error, the OperationResponseList from TagProduct is returned and no rows are
                // reloaded.
                if (response.IsError == true)
                {
                    return new AbstractMessageHandlerResponse(nameof(Product_TagProductRecord), new OperationResponseListJsonModel(response));
                }
                else
                {
                    //Get prodFindModel to get refreshed rows
                    ProductFind productFindModel = new ProductFind
                    {
                        RefreshList = prodSeqNumList
                    };

                    //Get the datarows and convert to JResponse
                    List<ProductFindDataRowJsonModel> refreshedRows = ProductFindDataRowJsonModel.ToJsonModel(ProductFindDataRow.List(productFindModel));
                    // The rows come from a ProductFind whose only property set is RefreshList, the
                    // seqnums that were just tagged. They are converted with ToJsonModel so the
                    // caller gets the product rows read back after tagging.
                    return new AbstractMessageHandlerResponse(nameof(Product_TagProductRecord), false, refreshedRows);
                }
            }

            // Reached only when the seqnum list is empty.
            return new AbstractMessageHandlerResponse(nameof(Product_TagProductRecord), new OperationResponseListJsonModel(true, "No records selected for this process"));
        }

        /// <summary>
        /// Reads nothing from the request. UpdateAllCost returns a pair that is mapped directly
        /// onto the reply: Item1 becomes the error flag and Item2 the message.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ApplyCost(JObject jObject)
        {
            Tuple<bool, string> response = ProductCost.UpdateAllCost();

            return new AbstractMessageHandlerResponse(nameof(Product_ApplyCost), new OperationResponseListJsonModel(isError: response.Item1, message: response.Item2));
        }

        /// <summary>
        /// Converts each ProdCostJsonModel in the prods parameter with GenerateModel, passes the
        /// list to ProductCost.GetActiveCost, and wraps the result in an ActiveCostJsonModel.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_GetActiveCost(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            List<ProdCostJsonModel> prodCostJsonModelList = GetParameter(ParameterNames.prods, jObject, (List<ProdCostJsonModel>)null);

            // Only a null list is rejected; an empty list still goes to GetActiveCost.
            if (prodCostJsonModelList != null)
            {
                List<Rfms.Model.Common.ProdCost> prodCostList = new List<Rfms.Model.Common.ProdCost>();

                foreach (ProdCostJsonModel prodCostJsonModel in prodCostJsonModelList)
                {
                    prodCostList.Add(prodCostJsonModel.GenerateModel());
                }

                response = new AbstractMessageHandlerResponse(nameof(Product_GetActiveCost), false, new ActiveCostJsonModel(ProductCost.GetActiveCost(prodCostList)));
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_GetActiveCost), new OperationResponseListJsonModel(true, "Error reading parameters"));
            }

            return response;
        }

        /// <summary>
        /// Returns cost data for one product seqnum, choosing between two reply shapes based on the
        /// CutCost and SpecialCut values.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductGetCost(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int prodSeqnum = GetParameter(ParameterNames.seqnum, jObject, 0);

            // A seqnum of 0, which is also the value used when the parameter is absent, gives the
            // "Insufficient Data Provided" error, and GetCost is not called.
            if (prodSeqnum != 0)
            {
                ProductGetCostDataRow productGetCostDataRow = ProductGetCostDataRow.GetCost(prodSeqnum);

                // A null row from GetCost returns an error at once.
                if (productGetCostDataRow == null)
                {
                    return new AbstractMessageHandlerResponse(nameof(Product_ProductGetCost), new OperationResponseListJsonModel(isError: true, message: "Error getting cost"));
                }

                // Both fields must equal -1 exactly for the row to be wrapped in
                // ProductGetCostDataRowUnitCost. For example, CutCost -1 with SpecialCut 5 fails
                // this test, and the full ProductGetCostDataRow is returned instead.
                if (productGetCostDataRow.CutCost == -1d && productGetCostDataRow.SpecialCut == -1d)
                {
                    ProductGetCostDataRowUnitCost productGetCostDataRowUnitCost = new ProductGetCostDataRowUnitCost(productGetCostDataRow);
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProductGetCost), false, productGetCostDataRowUnitCost);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(nameof(Product_ProductGetCost), false, productGetCostDataRow);
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(nameof(Product_ProductGetCost), new OperationResponseListJsonModel(true, "Insufficient Data Provided"));
            }

            return response;
        }
        #endregion
    }
}

/*
 * Handles product setup requests, one method per request type, each marked with
 * MessageHandlerMethod and taking the request as a JObject. Each handler reads named parameters
 * from the JObject, calls a static Get or List, or an instance Save or Delete, on a model type,
 * and wraps the result in an AbstractMessageHandlerResponse labelled with the handler's own name.
 * A reply uses one of two forms: a success flag of false with a JSON payload, or an
 * OperationResponseListJsonModel carrying status messages. Quality, country of origin, species and
 * style type records each follow the same save, delete, get and list pattern. Suppliers go through
 * a composite object and a find object instead, and colors are looked up by color id or listed by
 * quality id. The handlers share no state with one another here.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using System.Collections.Generic;

namespace MeasureOrderEntryService.Model
{
	/// <summary>
	/// This class represents the queryable API for this service
	/// </summary>
	public partial class ModelMessageHandler : IMessageHandler
	{
		#region Handler methods from the Model ModelMessageHandler
#region Model.Common types

/// <summary>
/// Product.Quality.SaveRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_QualitySaveRecord(JObject jObject)
{
	// Starts as null, and every branch below assigns it, so the single return at the end always
	// hands back a built response.
	AbstractMessageHandlerResponse response = null;
	// Reads the quality record under the Quality parameter name; the cast on the null default
	// gives that argument the type QualityJsonModel, which the later int and bool calls get from 0
	// and false instead.
	QualityJsonModel json = GetParameter(ParameterNames.Quality, jObject, (QualityJsonModel)null);
	if (json != null)
	{
		// Converts the JSON shape into the Quality domain object; a null result ends in a
		// read-failure message and Save is never attempted.
		Quality quality = json.GenerateModel();
		if (quality != null)
		{
			// Save reports its outcome through the returned operation list rather than by throwing
			// here, and IsError alone picks which reply form is sent.
			OperationResponseList opListResponse = quality.Save();
			if (!opListResponse.IsError)
			{
				// The success payload is built from the same quality object that Save was called
				// on, not from the incoming JSON model.
				response = new AbstractMessageHandlerResponse("Product_QualitySaveRecord", false, new QualityJsonModel(quality));
			}
			else
			{
				// The error form takes the status object in place of a payload, passing Save's own
				// messages on to the caller unchanged.
				response = new AbstractMessageHandlerResponse("Product_QualitySaveRecord", new OperationResponseListJsonModel(opListResponse));
			}
		}
		else { response = new AbstractMessageHandlerResponse("Product_QualitySaveRecord", new OperationResponseListJsonModel(true, "could not read quality table")); }
	}
	else
	{
		// A missing Quality parameter ends here without any call into the model layer.
		response = new AbstractMessageHandlerResponse("Product_QualitySaveRecord", new OperationResponseListJsonModel(true, "no quality record provided (null)"));
	}

	return response;
}


/// <summary>
/// Product.Quality.DeleteRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_QualityDeleteRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// 0 is supplied as the default for ID, and the resulting id goes straight to Quality.Get with
	// no range check, unlike the supplier handlers further down.
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	// Cascade defaults to false and is passed unchanged to Delete, so the caller decides whether
	// dependent data goes along with the record.
	bool cascade = GetParameter(ParameterNames.Cascade, jObject, false);

	Quality quality = Quality.Get(id);
	if (quality != null)
	{
		// On success the messages Delete returned are dropped and replaced by one fixed
		// confirmation; on failure they are forwarded as they are.
		OperationResponseList opListResponse = quality.Delete(cascade);
		if (!opListResponse.IsError)
		{
			// Success here is a status object with its error flag false rather than a record
			// payload.
			response = new AbstractMessageHandlerResponse("Product_QualityDeleteRecord", new OperationResponseListJsonModel(false, "deleted quality setup record"));
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_QualityDeleteRecord", new OperationResponseListJsonModel(opListResponse));
		}
	}
	else
	{
		// Quality.Get returning null is the only signal used for a missing record.
		response = new AbstractMessageHandlerResponse("Product_QualityDeleteRecord", new OperationResponseListJsonModel(true, "quality record was not found"));
	}

	return response;
}


/// <summary>
/// Product.Quality.GetRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_QualityGetRecord(JObject jObject)
{
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	Quality quality = Quality.Get(id);
	// A non-null result means found; both outcomes return at once, so this handler needs no
	// response variable.
	if (quality != null)
	{
		return new AbstractMessageHandlerResponse("Product_QualityGetRecord", false, new QualityJsonModel(quality));
	}
	return new AbstractMessageHandlerResponse("Product_QualityGetRecord", new OperationResponseListJsonModel(true, "quality set up record was not found"));
}

/// <summary>
/// Product.Quality.ListRecords
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_QualityListRecords(JObject jObject)
{
	// One QualityJsonModel is added per Quality that Quality.List yields; an empty listing still
	// returns the success form with an empty list, not an error.
	List<QualityJsonModel> jsonModelList = new List<QualityJsonModel>();

	foreach (Quality quality in Quality.List())
	{
		jsonModelList.Add(new QualityJsonModel(quality));
	}

	// Request parameters are not read, so the whole list is returned whatever the JObject holds.
	return new AbstractMessageHandlerResponse("Product_QualityListRecords", false, jsonModelList);
}

/// <summary>
/// Product.CountryOfOrigin.SaveRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_CountryOfOriginSaveRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;
	// Same save sequence as the quality handler, reading the record under the CountryOfOrigin
	// parameter name.
	CountryOfOriginJsonModel json = GetParameter(ParameterNames.CountryOfOrigin, jObject, (CountryOfOriginJsonModel)null);
	if (json != null)
	{
		// A null from GenerateModel is reported as a table read failure, and Save is skipped.
		CountryOfOrigin coo = json.GenerateModel();
		if (coo != null)
		{
			// The returned operation list decides between echoing the record and forwarding the
			// errors.
			OperationResponseList opListResponse = coo.Save();
			if (!opListResponse.IsError)
			{
				response = new AbstractMessageHandlerResponse("Product_CountryOfOriginSaveRecord", false, new CountryOfOriginJsonModel(coo));
			}
			else
			{
				response = new AbstractMessageHandlerResponse("Product_CountryOfOriginSaveRecord", new OperationResponseListJsonModel(opListResponse));
			}
		}
		else { response = new AbstractMessageHandlerResponse("Product_CountryOfOriginSaveRecord", new OperationResponseListJsonModel(true, "could not read Country of Origin table")); }
	}
	else
	{
		// Reached only when the CountryOfOrigin parameter yields null.
		response = new AbstractMessageHandlerResponse("Product_CountryOfOriginSaveRecord", new OperationResponseListJsonModel(true, "no Country of Origin record provided (null)"));
	}

	return response;
}


/// <summary>
/// Product.CountryOfOrigin.DeleteRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_CountryOfOriginDeleteRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// ID defaults to 0 and Cascade to false, the same defaults as in the quality delete handler.
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	bool cascade = GetParameter(ParameterNames.Cascade, jObject, false);

	CountryOfOrigin coo = CountryOfOrigin.Get(id);
	if (coo != null)
	{
		// Errors from Delete are passed through; success is replaced by a fixed confirmation
		// message.
		OperationResponseList opListResponse = coo.Delete(cascade);
		if (!opListResponse.IsError)
		{
			response = new AbstractMessageHandlerResponse("Product_CountryOfOriginDeleteRecord", new OperationResponseListJsonModel(false, "deleted CountryOfOrigin record"));
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_CountryOfOriginDeleteRecord", new OperationResponseListJsonModel(opListResponse));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_CountryOfOriginDeleteRecord", new OperationResponseListJsonModel(true, "CountryOfOrigin record was not found"));
	}

	return response;
}


/// <summary>
/// Product.CountryOfOrigin.GetRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_CountryOfOriginGetRecord(JObject jObject)
{
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	CountryOfOrigin coo = CountryOfOrigin.Get(id);
	// Found records are serialized through CountryOfOriginJsonModel; otherwise a not-found status
	// is returned.
	if (coo != null)
	{
		return new AbstractMessageHandlerResponse("Product_CountryOfOriginGetRecord", false, new CountryOfOriginJsonModel(coo));
	}
	return new AbstractMessageHandlerResponse("Product_CountryOfOriginGetRecord", new OperationResponseListJsonModel(true, "CountryOfOrigin record was not found"));
}

/// <summary>
/// Product.CountryOfOrigin.ListRecords
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_CountryOfOriginListRecords(JObject jObject)
{
	// Builds the reply list one model per record, so an empty table gives an empty success list.
	List<CountryOfOriginJsonModel> jsonModelList = new List<CountryOfOriginJsonModel>();

	foreach (CountryOfOrigin coo in CountryOfOrigin.List())
	{
		jsonModelList.Add(new CountryOfOriginJsonModel(coo));
	}

	return new AbstractMessageHandlerResponse("Product_CountryOfOriginListRecords", false, jsonModelList);
}

/// <summary>
/// Product.Species.SaveRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SpeciesSaveRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;
	// The species record is read under the Species parameter name with a typed null default.
	SpeciesJsonModel json = GetParameter(ParameterNames.Species, jObject, (SpeciesJsonModel)null);
	if (json != null)
	{
		// A null model from the JSON leads to the Species table message instead of a save.
		Species species = json.GenerateModel();
		if (species != null)
		{
			// IsError on the result picks between the saved record and the forwarded messages.
			OperationResponseList opListResponse = species.Save();
			if (!opListResponse.IsError)
			{
				response = new AbstractMessageHandlerResponse("Product_SpeciesSaveRecord", false, new SpeciesJsonModel(species));
			}
			else
			{
				response = new AbstractMessageHandlerResponse("Product_SpeciesSaveRecord", new OperationResponseListJsonModel(opListResponse));
			}
		}
		else { response = new AbstractMessageHandlerResponse("Product_SpeciesSaveRecord", new OperationResponseListJsonModel(true, "could not read Species table")); }
	}
	else
	{
		// Unlike the other save handlers, this null-input reply passes an explicit true before the
		// status object, using a three-argument constructor form.
		response = new AbstractMessageHandlerResponse("Product_SpeciesSaveRecord", true, new OperationResponseListJsonModel(true, "no Species record provided (null)"));
	}

	return response;
}


/// <summary>
/// Product.Species.DeleteRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SpeciesDeleteRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// 0 and false are the defaults for ID and Cascade, and both go to the model with no further
	// checks.
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	bool cascade = GetParameter(ParameterNames.Cascade, jObject, false);

	Species species = Species.Get(id);
	if (species != null)
	{
		// Cascade is forwarded to Species.Delete unchanged.
		OperationResponseList opListResponse = species.Delete(cascade);
		if (!opListResponse.IsError)
		{
			response = new AbstractMessageHandlerResponse("Product_SpeciesDeleteRecord", new OperationResponseListJsonModel(false, "deleted species setup record"));
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_SpeciesDeleteRecord", new OperationResponseListJsonModel(opListResponse));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_SpeciesDeleteRecord", new OperationResponseListJsonModel(true, "species record was not found"));
	}

	return response;
}


/// <summary>
/// Product.Species.GetRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SpeciesGetRecord(JObject jObject)
{
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	// Species.Get returning null selects the not-found status.
	Species species = Species.Get(id);
	if (species != null)
	{
		return new AbstractMessageHandlerResponse("Product_SpeciesGetRecord", false, new SpeciesJsonModel(species));
	}
	return new AbstractMessageHandlerResponse("Product_SpeciesGetRecord", new OperationResponseListJsonModel(true, "species set up record was not found"));
}

/// <summary>
/// Product.Species.ListRecords
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SpeciesListRecords(JObject jObject)
{
	// Each Species from Species.List becomes one SpeciesJsonModel in the same order the
	// enumeration yields them.
	List<SpeciesJsonModel> jsonModelList = new List<SpeciesJsonModel>();

	foreach (Species species in Species.List())
	{
		jsonModelList.Add(new SpeciesJsonModel(species));
	}

	return new AbstractMessageHandlerResponse("Product_SpeciesListRecords", false, jsonModelList);
}

/// <summary>
/// Product.StyleType.SaveRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_StyleTypeSaveRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;
	// Style type records are read under the StyleType parameter name.
	StyleTypeJsonModel json = GetParameter(ParameterNames.StyleType, jObject, (StyleTypeJsonModel)null);
	if (json != null)
	{
		// GenerateModel returning null is reported as a Style Type table read failure.
		StyleType st = json.GenerateModel();
		if (st != null)
		{
			// Save's operation list chooses the reply form, as in the other save handlers.
			OperationResponseList opListResponse = st.Save();
			if (!opListResponse.IsError)
			{
				response = new AbstractMessageHandlerResponse("Product_StyleTypeSaveRecord", false, new StyleTypeJsonModel(st));
			}
			else
			{
				response = new AbstractMessageHandlerResponse("Product_StyleTypeSaveRecord", new OperationResponseListJsonModel(opListResponse));
			}
		}
		else { response = new AbstractMessageHandlerResponse("Product_StyleTypeSaveRecord", new OperationResponseListJsonModel(true, "could not read Style Type table")); }
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_StyleTypeSaveRecord", new OperationResponseListJsonModel(true, "no Style Type record provided (null)"));
	}

	return response;
}


/// <summary>
/// Product.StyleType.DeleteRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_StyleTypeDeleteRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// ID and Cascade default to 0 and false, as for the other setup tables.
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	bool cascade = GetParameter(ParameterNames.Cascade, jObject, false);

	StyleType st = StyleType.Get(id);
	if (st != null)
	{
		// Delete's errors are forwarded; success becomes a fixed confirmation.
		OperationResponseList opListResponse = st.Delete(cascade);
		if (!opListResponse.IsError)
		{
			response = new AbstractMessageHandlerResponse("Product_StyleTypeDeleteRecord", new OperationResponseListJsonModel(false, "deleted StyleType record"));
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_StyleTypeDeleteRecord", new OperationResponseListJsonModel(opListResponse));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_StyleTypeDeleteRecord", new OperationResponseListJsonModel(true, "StyleType record was not found"));
	}

	return response;
}


/// <summary>
/// Product.StyleType.GetRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_StyleTypeGetRecord(JObject jObject)
{
	int id = GetParameter(ParameterNames.ID, jObject, 0);
	// A null from StyleType.Get produces the not-found status.
	StyleType st = StyleType.Get(id);
	if (st != null)
	{
		return new AbstractMessageHandlerResponse("Product_StyleTypeGetRecord", false, new StyleTypeJsonModel(st));
	}
	return new AbstractMessageHandlerResponse("Product_StyleTypeGetRecord", new OperationResponseListJsonModel(true, "StyleType record was not found"));
}

/// <summary>
/// Product.StyleType.ListRecords
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_StyleTypeListRecords(JObject jObject)
{
	// One StyleTypeJsonModel per StyleType; an empty listing is still a success.
	List<StyleTypeJsonModel> jsonModelList = new List<StyleTypeJsonModel>();

	foreach (StyleType st in StyleType.List())
	{
		jsonModelList.Add(new StyleTypeJsonModel(st));
	}

	return new AbstractMessageHandlerResponse("Product_StyleTypeListRecords", false, jsonModelList);
}


#endregion

#region Model.Composite types
#region Supplier

/// <summary>
/// Product.Supplier.GetRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SupplierGetRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// The default here is -1, and only ids greater than 0 reach Supplier.Get; for example, an ID
	// of 0 or -5 gets the "No Supplier seqnum found" reply with no lookup.
	int supplierSequenceNumber = this.GetParameter(ParameterNames.ID, jObject, -1);

	if (supplierSequenceNumber > 0)
	{
		Supplier supplier = Supplier.Get(supplierSequenceNumber);
		if (supplier != null)
		{
			// The loaded supplier is wrapped in a SupplierComposite, with false passed as its
			// second constructor argument, and the reply serializes the composite rather than the
			// bare supplier.
			SupplierComposite supplierComposite = new SupplierComposite(supplier, false);
			response = new AbstractMessageHandlerResponse("Product_SupplierGetRecord", false, new SupplierCompositeJsonModel(supplierComposite));
		}
		else
		{
			// The requested number is echoed in the message, so ID 42 gives "Supplier '42' not
			// found".
			response = new AbstractMessageHandlerResponse("Product_SupplierGetRecord", new OperationResponseListJsonModel(true, "Supplier '" + supplierSequenceNumber.ToString() + "' not found"));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_SupplierGetRecord", new OperationResponseListJsonModel(true, "No Supplier seqnum found"));
	}

	return response;
}

/// <summary>
/// Product.Supplier.DeleteRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SupplierDeleteRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// Defaults to 0, and only 0 is turned away, so a negative id still goes to Supplier.Get,
	// unlike the get handler's greater-than-zero rule.
	int supplierSequenceNumber = this.GetParameter(ParameterNames.ID, jObject, 0);
	OperationResponseList opListResponse = new OperationResponseList(ModelOperation.Unknown, false, "SupplierComposite");
	if (supplierSequenceNumber != 0)
	{
		Supplier supplier = Supplier.Get(supplierSequenceNumber);
		if (supplier != null)
		{
			// Deletion runs through a composite built from the loaded supplier, and the resulting
			// list is returned whether or not IsError is set, so the caller reads success or
			// failure from the list itself.
			opListResponse = new SupplierComposite(supplier, false).Delete(false);
			response = new AbstractMessageHandlerResponse("Product_SupplierDeleteRecord", new OperationResponseListJsonModel(opListResponse));
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_SupplierDeleteRecord", new OperationResponseListJsonModel(true, "Supplier not found"));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_SupplierDeleteRecord", new OperationResponseListJsonModel(true, "No data provided"));
	}
	return response;
}

/// <summary>
/// Product.Supplier.SaveRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SupplierSaveRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// The whole supplier composite is read under the generic Composite parameter name rather than
	// a supplier-specific one.
	SupplierCompositeJsonModel supplierCompositeJsonModel = this.GetParameter(ParameterNames.Composite, jObject, (SupplierCompositeJsonModel)null);
	if (supplierCompositeJsonModel != null)
	{
		// The composite produced from the JSON is saved directly; its Save returns the operation
		// list checked below.
		SupplierComposite supplierComposite = supplierCompositeJsonModel.GenerateModel();

		OperationResponseList opListResponse = supplierComposite.Save();
		if (!opListResponse.IsError)
		{
			// On success the reply is rebuilt from the composite that was saved.
			response = new AbstractMessageHandlerResponse("Product_SupplierSaveRecord", false, new SupplierCompositeJsonModel(supplierComposite));
		}
		else
		{
			// Save's messages are passed on unchanged when IsError is set.
			response = new AbstractMessageHandlerResponse("Product_SupplierSaveRecord", new OperationResponseListJsonModel(opListResponse));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_SupplierSaveRecord", new OperationResponseListJsonModel(true, "No supplier or error reading supplier"));
	}
	return response;
}

/// <summary>
/// Product.Supplier.Query
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SupplierQuery(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;
	List<SupplierDataRowJsonModel> results = new List<SupplierDataRowJsonModel>();
	// Search criteria arrive as a SupplierFindJsonModel under the Find parameter name.
	SupplierFindJsonModel supplierFindJsonModel = GetParameter(ParameterNames.Find, jObject, (SupplierFindJsonModel)null);

	if (supplierFindJsonModel != null)
	{
		// GetModel turns the criteria into the SupplierFind that is used both for the listing and
		// for the filter attached to the reply.
		SupplierFind supplierFind = supplierFindJsonModel.GetModel();

		// Each matching SupplierDataRow becomes one full row model; no matches gives an empty
		// success list.
		foreach (SupplierDataRow row in SupplierDataRow.List(supplierFind))
		{
			results.Add(new SupplierDataRowJsonModel(row));
		}
		response = new AbstractMessageHandlerResponse("Product_SupplierQuery", false, results);
		// Attaches the criteria that were actually used, so the reply carries them alongside the
		// rows; the lightweight handler below does not do this.
		response.AddFilter(supplierFind);
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_SupplierQuery", new OperationResponseListJsonModel(true, "Error while converting SupplierFindJsonModel to SupplierFind"));
	}
	return response;
}

/// <summary>
/// Product.Supplier.Lightweight
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_SupplierLightweight(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;
	List<SupplierDataRow> supplierDataRows = new List<SupplierDataRow>();
	List<SupplierLightweightJsonModel> supplierLightweightJsonModelList = new List<SupplierLightweightJsonModel>();
	SupplierFindJsonModel supplierFindJsonModel = GetParameter(ParameterNames.Find, jObject, (SupplierFindJsonModel)null);

	if (supplierFindJsonModel != null)
	{
		SupplierFind supplierFind = supplierFindJsonModel.GetModel();

		// Runs the same SupplierDataRow.List query as Product_SupplierQuery, but each row is
		// converted to a SupplierLightweightJsonModel instead of the full row model.
		supplierDataRows = SupplierDataRow.List(supplierFind);
		foreach (SupplierDataRow supplierDataRow in supplierDataRows)
		{
			supplierLightweightJsonModelList.Add(new SupplierLightweightJsonModel(supplierDataRow));
		}
		// Only the list is returned, with no filter attached to the response.
		response = new AbstractMessageHandlerResponse("Product_SupplierLightweight", false, supplierLightweightJsonModelList);
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_SupplierLightweight", new OperationResponseListJsonModel(true, "Error while converting SupplierFindJsonModel to SupplierFind"));
	}
	return response;
}

#endregion

#region Color

/// <summary>
/// Product.Color.GetRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_ColorGetRecord(JObject jObject)
{
	// Colors are keyed by the Color_ID parameter rather than the generic ID name used by the setup
	// tables and suppliers.
	int id = GetParameter(ParameterNames.Color_ID, jObject, 0);
	Color color = Color.Get(id);
	if (color != null)
	{
		return new AbstractMessageHandlerResponse("Product_ColorGetRecord", false, new ColorJsonModel(color));
	}
	return new AbstractMessageHandlerResponse("Product_ColorGetRecord", new OperationResponseListJsonModel(true, "Color record was not found"));
}

/// <summary>
/// Product.Color.GetList
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_ColorGetList(JObject jObject)
{
	// The lookup key here is the ProductQuality_ID parameter, defaulting to 0, and Color.GetColors
	// is called with that quality id.
	int id = GetParameter(ParameterNames.ProductQuality_ID, jObject, 0);
	List<ColorJsonModel> colorJsonModels = new List<ColorJsonModel>();
	// One ColorJsonModel is added per Color returned, so an id with no colors gives an empty list.
	foreach (Color color in Color.GetColors(id))
	{
		colorJsonModels.Add(new ColorJsonModel(color));
	}
	if (colorJsonModels != null)
	{
		return new AbstractMessageHandlerResponse("Product_ColorGetRecord", false, colorJsonModels);
	}
	return new AbstractMessageHandlerResponse("Product_ColorGetRecord", new OperationResponseListJsonModel(true, "Color record was not found"));
}
/// <summary>
/// Product.Color.DeleteRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_ColorDeleteRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// The color id defaults to 0 and goes to Color.Get with no range check.
	int colorID = GetParameter(ParameterNames.Color_ID, jObject, 0);
	Color color = Color.Get(colorID);

	if (color != null)
	{
		// Cascade is not read from the request; color deletes always pass false.
		OperationResponseList opListResponse = color.Delete(false);

		if (!opListResponse.IsError)
		{
			// Success replaces Delete's messages with a fixed confirmation; errors are forwarded
			// below.
			response = new AbstractMessageHandlerResponse("Product_ColorDeleteRecord", new OperationResponseListJsonModel(false, "deleted color record"));
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_ColorDeleteRecord", new OperationResponseListJsonModel(opListResponse));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_ColorDeleteRecord", new OperationResponseListJsonModel(true, "color record was not found"));
	}

	return response;
}

/// <summary>
/// Product.Color.SaveRecord
/// </summary>
[MessageHandlerMethod]
private AbstractMessageHandlerResponse Product_ColorSaveRecord(JObject jObject)
{
	AbstractMessageHandlerResponse response = null;

	// The color record is read under the Color parameter name with a typed null default.
	ColorJsonModel jsonModel = GetParameter(ParameterNames.Color, jObject, (ColorJsonModel)null);
	if (jsonModel != null)
	{
		// A null from GenerateModel is reported as a database read failure, and Save is not
		// attempted.
		Color color = jsonModel.GenerateModel();
		if (color != null)
		{
			// The operation list from Save decides between echoing the color and returning its
			// messages.
			OperationResponseList opListResponse = color.Save();

			if (!opListResponse.IsError)
			{
				response = new AbstractMessageHandlerResponse("Product_ColorSaveRecord", false, new ColorJsonModel(color));
			}
			else
			{
				response = new AbstractMessageHandlerResponse("Product_ColorSaveRecord", new OperationResponseListJsonModel(opListResponse));
			}
		}
		else
		{
			response = new AbstractMessageHandlerResponse("Product_ColorSaveRecord", new OperationResponseListJsonModel(true, "could not read Color data from database"));
		}
	}
	else
	{
		response = new AbstractMessageHandlerResponse("Product_ColorSaveRecord", new OperationResponseListJsonModel(true, "no Color record provided (null)"));
	}

	return response;
}

#endregion
#endregion
#endregion

	}
}

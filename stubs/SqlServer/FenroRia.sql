-- Stand-in for Microsoft SQL Server: the FenroRia database (tables and one function
-- per procedure) in PostgreSQL's dialect. This part: the device registry, the catalogue, its
-- imports, the device stacks and the catalogue reads and look-ups (the procedures called by
-- SolriFen/src/Core/EvdeTecDevices.cs and EvdeTecDevicesDownloads.cs), and DMSys (read by
-- SolriFen/src/Helpers/DataBaseUpdateManager.cs).
--
-- Imports: Import<Kind>(xml text) takes what ObleRia.Core.DataConverter.ObjectToXml (XmlSerializer)
--   writes for the list wrapper, e.g.
--     <?xml version="1.0" encoding="utf-16"?><Categories xmlns:xsd=.. xmlns:xsi=..><List>
--       <Category><ID>0</ID><OutID>C1</OutID><Name>..</Name><Parent_OutID>..</Parent_OutID>
--       <IsUpdated>false</IsUpdated><IsDeleted>false</IsDeleted></Category>..</List></Categories>
--   (Arts use <ArtItems> instead of <List>; a null string is left out). Rows are upserted on
--   OutID (Prices on the art char, Barcodes on barcode and art char, Rests on art char and shop)
--   and name each other by OutID; IsDeleted marks a deletion (the row stays, flagged); every
--   imported row gets IsUpdated = true.
-- Device stack (DeviceStacks, one row per device SN): Get<Kind> says the device must download that
--   kind, Clear<Kind> that it must wipe its copy first. SetLoadDataForDevice / SetClearDataForDevice
--   add flags (a flag already set stays set); DeviceGet<Kind> answers rows only while that kind is
--   on the device's stack (all rows, or without the deleted ones when Clear is set);
--   DeviceRemove<Kind>FromStack takes both flags of that kind off once the device has stored it.
--   Arts carry their art chars: loading or clearing Arts puts ArtChars on the stack too.

CREATE TABLE DMSys (Property text, Value text);
INSERT INTO DMSys (Property, Value) VALUES ('db_version', '20');

CREATE TABLE Devices (
    ID serial PRIMARY KEY,
    SN text NOT NULL UNIQUE,
    Name text,
    TimeLastSync timestamp,
    DateCreate timestamp NOT NULL DEFAULT now(),
    IsDeleted boolean NOT NULL DEFAULT false
);

CREATE TABLE Users (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, Password text, Barcode text,
    IsSeller boolean NOT NULL DEFAULT false, IsDelivery boolean NOT NULL DEFAULT false,
    CanChangePrice boolean NOT NULL DEFAULT false,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Shops (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, Address text, Information text,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Partners (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, Information text,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Categories (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, Parent_ID int,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Arts (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, Category_ID int, Description text,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE ArtChars (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, NDS numeric NOT NULL DEFAULT 0,
    Art_ID int, SubjectType int NOT NULL DEFAULT 0, FiscalTags text,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

-- A set (complex art char): ArtChar_ID is a part of the set Parent_ID. Nothing imports these yet.
CREATE TABLE ComplexArtChars (
    ID serial PRIMARY KEY, ArtChar_ID int NOT NULL, Parent_ID int NOT NULL,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Prices (
    ID serial PRIMARY KEY, ArtChar_ID int NOT NULL UNIQUE,
    Price numeric NOT NULL DEFAULT 0, PriceSale numeric NOT NULL DEFAULT 0,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Barcodes (
    ID serial PRIMARY KEY, Barcode text NOT NULL, ArtChar_ID int NOT NULL,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false,
    UNIQUE (Barcode, ArtChar_ID));

CREATE TABLE BuyerCards (
    ID serial PRIMARY KEY, OutID text UNIQUE, Barcode text, PercentSale numeric NOT NULL DEFAULT 0,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE DocStatuses (
    ID serial PRIMARY KEY, OutID text UNIQUE, Value text,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE PayStatuses (
    ID serial PRIMARY KEY, OutID text UNIQUE, Value text,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE DeliveryReasonsCancel (
    ID serial PRIMARY KEY, OutID text UNIQUE, Value text, WithComment boolean NOT NULL DEFAULT false,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Properties (
    ID serial PRIMARY KEY, OutID text UNIQUE, Name text, Parent_ID int,
    IsSelectable boolean NOT NULL DEFAULT false, IsTitle boolean NOT NULL DEFAULT false,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE PropertyValues (
    ID serial PRIMARY KEY, OutID text UNIQUE, Value text, Property_ID int, ArtChar_ID int,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false);

CREATE TABLE Rests (
    ID serial PRIMARY KEY, ArtChar_ID int NOT NULL, Shop_ID int NOT NULL,
    Qty numeric NOT NULL DEFAULT 0,
    IsUpdated boolean NOT NULL DEFAULT true, IsDeleted boolean NOT NULL DEFAULT false,
    UNIQUE (ArtChar_ID, Shop_ID));

CREATE TABLE DeviceStacks (
    DeviceSN text PRIMARY KEY,
    GetArts boolean NOT NULL DEFAULT false, ClearArts boolean NOT NULL DEFAULT false,
    GetArtChars boolean NOT NULL DEFAULT false, ClearArtChars boolean NOT NULL DEFAULT false,
    GetComplexArtChars boolean NOT NULL DEFAULT false, ClearComplexArtChars boolean NOT NULL DEFAULT false,
    GetBarcodes boolean NOT NULL DEFAULT false, ClearBarcodes boolean NOT NULL DEFAULT false,
    GetCategories boolean NOT NULL DEFAULT false, ClearCategories boolean NOT NULL DEFAULT false,
    GetDocStatuses boolean NOT NULL DEFAULT false, ClearDocStatuses boolean NOT NULL DEFAULT false,
    GetPayStatuses boolean NOT NULL DEFAULT false, ClearPayStatuses boolean NOT NULL DEFAULT false,
    GetPrices boolean NOT NULL DEFAULT false, ClearPrices boolean NOT NULL DEFAULT false,
    GetProperties boolean NOT NULL DEFAULT false, ClearProperties boolean NOT NULL DEFAULT false,
    GetPropertyValues boolean NOT NULL DEFAULT false, ClearPropertyValues boolean NOT NULL DEFAULT false,
    GetShops boolean NOT NULL DEFAULT false, ClearShops boolean NOT NULL DEFAULT false,
    GetPartners boolean NOT NULL DEFAULT false, ClearPartners boolean NOT NULL DEFAULT false,
    GetUsers boolean NOT NULL DEFAULT false, ClearUsers boolean NOT NULL DEFAULT false,
    GetDeliveryReasonsCancel boolean NOT NULL DEFAULT false, ClearDeliveryReasonsCancel boolean NOT NULL DEFAULT false,
    GetImages boolean NOT NULL DEFAULT false, ClearImages boolean NOT NULL DEFAULT false);

-- ---------------------------------------------------------------------------------------------
-- Device registry

-- Registers the device, or renames and restores the one with this SN (IsServerAvailable calls it
-- on every check-in).
CREATE OR REPLACE FUNCTION AddDevice(SN text, Name text) RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    IF coalesce($1, '') = '' THEN RETURN QUERY SELECT 0; RETURN; END IF;
    INSERT INTO Devices AS d (SN, Name) VALUES ($1, nullif($2, ''))
    ON CONFLICT (SN) DO UPDATE SET Name = coalesce(EXCLUDED.Name, d.Name), IsDeleted = false;
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION UpdateDevice(SN text, Name text) RETURNS TABLE (IsSuccess int)
LANGUAGE sql AS $$
    WITH u AS (UPDATE Devices d SET Name = $2 WHERE d.SN = $1 AND NOT d.IsDeleted RETURNING 1)
    SELECT count(*)::int FROM u;
$$;

CREATE OR REPLACE FUNCTION DeleteDevice(SN text) RETURNS TABLE (IsSuccess int)
LANGUAGE sql AS $$
    DELETE FROM DeviceStacks s WHERE s.DeviceSN = $1;
    WITH u AS (UPDATE Devices d SET IsDeleted = true WHERE d.SN = $1 AND NOT d.IsDeleted RETURNING 1)
    SELECT count(*)::int FROM u;
$$;

CREATE OR REPLACE FUNCTION GetDevices() RETURNS TABLE (SN text, Name text)
LANGUAGE sql AS $$
    SELECT d.SN, d.Name FROM Devices d WHERE NOT d.IsDeleted ORDER BY d.ID;
$$;

-- TimeLastSync: any form PostgreSQL reads ('yyyy-MM-dd HH:mm:ss', ...) or 'dd.MM.yyyy HH:mm:ss'.
CREATE OR REPLACE FUNCTION DeviceUpdateTimeLastSync(DeviceSN text, TimeLastSync text)
RETURNS TABLE (IsSuccess int) LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE t timestamp; n int;
BEGIN
    BEGIN
        t := $2::timestamp;
    EXCEPTION WHEN others THEN
        BEGIN
            t := to_timestamp($2, 'DD.MM.YYYY HH24:MI:SS')::timestamp;
        EXCEPTION WHEN others THEN
            RETURN QUERY SELECT 0; RETURN;
        END;
    END;
    UPDATE Devices d SET TimeLastSync = t WHERE d.SN = $1 AND NOT d.IsDeleted;
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN QUERY SELECT least(n, 1);
END $$;

-- ---------------------------------------------------------------------------------------------
-- Imports

-- The XML text as xml, without its declaration (XmlSerializer writes encoding="utf-16").
CREATE OR REPLACE FUNCTION CatalogueXml(x text) RETURNS xml LANGUAGE sql IMMUTABLE AS $$
    SELECT regexp_replace($1, '^\s*(\uFEFF)?\s*<\?xml[^>]*\?>', '')::xml;
$$;

CREATE OR REPLACE FUNCTION ImportCategories(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Categories AS t (OutID, Name, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Name, coalesce(x.IsDeleted, false), true
    FROM xmltable('/Categories/List/Category' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Name text PATH 'Name',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Name = EXCLUDED.Name, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
    -- parents after all rows exist, so a parent may come later in the list
    UPDATE Categories c SET Parent_ID = (SELECT p.ID FROM Categories p WHERE p.OutID = x.ParentOutID)
    FROM xmltable('/Categories/List/Category' PASSING CatalogueXml($1)
        COLUMNS OutID text PATH 'OutID', ParentOutID text PATH 'Parent_OutID') x
    WHERE c.OutID = x.OutID;
$$;

-- Art chars are read from every <ArtChar>: the items of <ArtChars><List>, and those nested in an
-- <Art><ArtChars> (their art is the enclosing Art when ArtOutID is left out).
CREATE OR REPLACE FUNCTION ImportArtChars(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO ArtChars AS t (OutID, Name, NDS, Art_ID, SubjectType, FiscalTags, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Name, coalesce(x.NDS, 0),
           (SELECT a.ID FROM Arts a WHERE a.OutID = coalesce(x.ArtOutID, x.EnclosingArt)),
           coalesce(x.SubjectType, 0), x.FiscalTags, coalesce(x.IsDeleted, false), true
    FROM xmltable('//ArtChar' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Name text PATH 'Name',
                ArtOutID text PATH 'ArtOutID', EnclosingArt text PATH '../../self::Art/OutID',
                NDS numeric PATH 'NDS', SubjectType int PATH 'SubjectType',
                FiscalTags text PATH 'FiscalTags', IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Name = EXCLUDED.Name, NDS = EXCLUDED.NDS, Art_ID = EXCLUDED.Art_ID,
        SubjectType = EXCLUDED.SubjectType, FiscalTags = EXCLUDED.FiscalTags,
        IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportArts(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Arts AS t (OutID, Name, Description, Category_ID, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Name, x.Description,
           (SELECT c.ID FROM Categories c WHERE c.OutID = x.CategoryOutID),
           coalesce(x.IsDeleted, false), true
    FROM xmltable('/Arts/ArtItems/Art' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Name text PATH 'Name',
                Description text PATH 'Description', CategoryOutID text PATH 'Category_OutID',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Name = EXCLUDED.Name, Description = EXCLUDED.Description,
        Category_ID = EXCLUDED.Category_ID, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
    SELECT ImportArtChars($1);
$$;

CREATE OR REPLACE FUNCTION ImportBarcodes(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Barcodes AS t (Barcode, ArtChar_ID, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.Value, ac.ID) x.Value, ac.ID, coalesce(x.IsDeleted, false), true
    FROM xmltable('/Barcodes/List/Barcode' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, Value text PATH 'Value', ArtCharOutID text PATH 'ArtChar_OutID',
                IsDeleted boolean PATH 'IsDeleted') x
    JOIN ArtChars ac ON ac.OutID = x.ArtCharOutID
    WHERE x.Value <> '' ORDER BY x.Value, ac.ID, x.n DESC
    ON CONFLICT (Barcode, ArtChar_ID) DO UPDATE SET IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportShops(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Shops AS t (OutID, Name, Address, Information, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Name, x.Address, x.Information, coalesce(x.IsDeleted, false), true
    FROM xmltable('/Shops/List/Shop' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Name text PATH 'Name',
                Address text PATH 'Address', Information text PATH 'Information',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Name = EXCLUDED.Name, Address = EXCLUDED.Address,
        Information = EXCLUDED.Information, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportUsers(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Users AS t (OutID, Name, Password, Barcode, IsSeller, IsDelivery, CanChangePrice, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Name, x.Password, x.Barcode, coalesce(x.IsSeller, false),
           coalesce(x.IsDelivery, false), coalesce(x.CanChangePrice, false), coalesce(x.IsDeleted, false), true
    FROM xmltable('/Users/List/User' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Name text PATH 'Name',
                Password text PATH 'Password', Barcode text PATH 'Barcode',
                IsSeller boolean PATH 'IsSeller', IsDelivery boolean PATH 'IsDelivery',
                CanChangePrice boolean PATH 'CanChangePrice', IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Name = EXCLUDED.Name, Password = EXCLUDED.Password,
        Barcode = EXCLUDED.Barcode, IsSeller = EXCLUDED.IsSeller, IsDelivery = EXCLUDED.IsDelivery,
        CanChangePrice = EXCLUDED.CanChangePrice, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportBuyerCards(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO BuyerCards AS t (OutID, Barcode, PercentSale, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Barcode, coalesce(x.PercentSale, 0), coalesce(x.IsDeleted, false), true
    FROM xmltable('/BuyerCards/List/BuyerCard' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Barcode text PATH 'Barcode',
                PercentSale numeric PATH 'PercentSale', IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Barcode = EXCLUDED.Barcode, PercentSale = EXCLUDED.PercentSale,
        IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportDeliveryReasonsCancel(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO DeliveryReasonsCancel AS t (OutID, Value, WithComment, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Value, coalesce(x.WithComment, false), coalesce(x.IsDeleted, false), true
    FROM xmltable('/DeliveryReasonsCancel/List/DeliveryReasonCancel' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Value text PATH 'Value',
                WithComment boolean PATH 'WithComment', IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Value = EXCLUDED.Value, WithComment = EXCLUDED.WithComment,
        IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportDocStatuses(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO DocStatuses AS t (OutID, Value, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Value, coalesce(x.IsDeleted, false), true
    FROM xmltable('/DocStatuses/List/DocStatus' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Value text PATH 'Value',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Value = EXCLUDED.Value, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportPayStatuses(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO PayStatuses AS t (OutID, Value, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Value, coalesce(x.IsDeleted, false), true
    FROM xmltable('/PayStatuses/List/PayStatus' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Value text PATH 'Value',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Value = EXCLUDED.Value, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

-- One price per art char: <Value> is the price, <Sale> the sale price.
CREATE OR REPLACE FUNCTION ImportPrices(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Prices AS t (ArtChar_ID, Price, PriceSale, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (ac.ID) ac.ID, coalesce(x.Value, 0), coalesce(x.Sale, 0), coalesce(x.IsDeleted, false), true
    FROM xmltable('/Prices/List/Price' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, Value numeric PATH 'Value', Sale numeric PATH 'Sale',
                ArtCharOutID text PATH 'ArtChar_OutID', IsDeleted boolean PATH 'IsDeleted') x
    JOIN ArtChars ac ON ac.OutID = x.ArtCharOutID
    ORDER BY ac.ID, x.n DESC
    ON CONFLICT (ArtChar_ID) DO UPDATE SET Price = EXCLUDED.Price, PriceSale = EXCLUDED.PriceSale,
        IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

CREATE OR REPLACE FUNCTION ImportProperties(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Properties AS t (OutID, Name, IsSelectable, IsTitle, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Name, coalesce(x.IsSelectable, false), coalesce(x.IsTitle, false),
           coalesce(x.IsDeleted, false), true
    FROM xmltable('/Properties/List/Property' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Name text PATH 'Name',
                IsSelectable boolean PATH 'IsSelectable', IsTitle boolean PATH 'IsTitle',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Name = EXCLUDED.Name, IsSelectable = EXCLUDED.IsSelectable,
        IsTitle = EXCLUDED.IsTitle, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
    UPDATE Properties pr SET Parent_ID = (SELECT p.ID FROM Properties p WHERE p.OutID = x.ParentOutID)
    FROM xmltable('/Properties/List/Property' PASSING CatalogueXml($1)
        COLUMNS OutID text PATH 'OutID', ParentOutID text PATH 'Parent_OutID') x
    WHERE pr.OutID = x.OutID;
$$;

CREATE OR REPLACE FUNCTION ImportPropertyValues(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO PropertyValues AS t (OutID, Value, Property_ID, ArtChar_ID, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (x.OutID) x.OutID, x.Value,
           (SELECT p.ID FROM Properties p WHERE p.OutID = x.PropertyOutID),
           (SELECT ac.ID FROM ArtChars ac WHERE ac.OutID = x.ArtCharOutID),
           coalesce(x.IsDeleted, false), true
    FROM xmltable('/PropertyValues/List/PropertyValue' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, OutID text PATH 'OutID', Value text PATH 'Value',
                PropertyOutID text PATH 'Property_OutID', ArtCharOutID text PATH 'ArtChar_OutID',
                IsDeleted boolean PATH 'IsDeleted') x
    WHERE x.OutID <> '' ORDER BY x.OutID, x.n DESC
    ON CONFLICT (OutID) DO UPDATE SET Value = EXCLUDED.Value, Property_ID = EXCLUDED.Property_ID,
        ArtChar_ID = EXCLUDED.ArtChar_ID, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

-- One rest per art char and shop.
CREATE OR REPLACE FUNCTION ImportRests(xml text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO Rests AS t (ArtChar_ID, Shop_ID, Qty, IsDeleted, IsUpdated)
    SELECT DISTINCT ON (ac.ID, s.ID) ac.ID, s.ID, coalesce(x.Qty, 0), coalesce(x.IsDeleted, false), true
    FROM xmltable('/Rests/List/Rest' PASSING CatalogueXml($1)
        COLUMNS n FOR ORDINALITY, Qty numeric PATH 'Qty', ArtCharOutID text PATH 'ArtChar_OutID',
                ShopOutID text PATH 'Shop_OutID', IsDeleted boolean PATH 'IsDeleted') x
    JOIN ArtChars ac ON ac.OutID = x.ArtCharOutID
    JOIN Shops s ON s.OutID = x.ShopOutID
    ORDER BY ac.ID, s.ID, x.n DESC
    ON CONFLICT (ArtChar_ID, Shop_ID) DO UPDATE SET Qty = EXCLUDED.Qty, IsDeleted = EXCLUDED.IsDeleted, IsUpdated = true;
$$;

-- ---------------------------------------------------------------------------------------------
-- Device stacks

CREATE OR REPLACE FUNCTION SetLoadDataForDevice(DeviceSN text,
    LoadArts boolean = false, LoadBarcodes boolean = false, LoadCategories boolean = false,
    LoadDocStasuses boolean = false, LoadPayStasuses boolean = false, LoadPrices boolean = false,
    LoadProperties boolean = false, LoadPropertyValues boolean = false, LoadShops boolean = false,
    LoadPartners boolean = false, LoadUsers boolean = false, LoadDeliveryReasonsCancel boolean = false,
    LoadImages boolean = false, LaodComplexArtChars boolean = false)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO DeviceStacks (DeviceSN) VALUES ($1) ON CONFLICT DO NOTHING;
    UPDATE DeviceStacks s SET
        GetArts = s.GetArts OR coalesce($2, false),
        GetArtChars = s.GetArtChars OR coalesce($2, false),
        GetBarcodes = s.GetBarcodes OR coalesce($3, false),
        GetCategories = s.GetCategories OR coalesce($4, false),
        GetDocStatuses = s.GetDocStatuses OR coalesce($5, false),
        GetPayStatuses = s.GetPayStatuses OR coalesce($6, false),
        GetPrices = s.GetPrices OR coalesce($7, false),
        GetProperties = s.GetProperties OR coalesce($8, false),
        GetPropertyValues = s.GetPropertyValues OR coalesce($9, false),
        GetShops = s.GetShops OR coalesce($10, false),
        GetPartners = s.GetPartners OR coalesce($11, false),
        GetUsers = s.GetUsers OR coalesce($12, false),
        GetDeliveryReasonsCancel = s.GetDeliveryReasonsCancel OR coalesce($13, false),
        GetImages = s.GetImages OR coalesce($14, false),
        GetComplexArtChars = s.GetComplexArtChars OR coalesce($15, false)
    WHERE s.DeviceSN = $1;
$$;

CREATE OR REPLACE FUNCTION SetClearDataForDevice(DeviceSN text,
    ClearArts boolean = false, ClearBarcodes boolean = false, ClearCategories boolean = false,
    ClearDocStasuses boolean = false, ClearPayStasuses boolean = false, ClearPrices boolean = false,
    ClearProperties boolean = false, ClearPropertyValues boolean = false, ClearShops boolean = false,
    ClearPartners boolean = false, ClearUsers boolean = false, ClearDeliveryReasonsCancel boolean = false,
    ClearImages boolean = false, ClearComplexArtChars boolean = false)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO DeviceStacks (DeviceSN) VALUES ($1) ON CONFLICT DO NOTHING;
    UPDATE DeviceStacks s SET
        ClearArts = s.ClearArts OR coalesce($2, false),
        ClearArtChars = s.ClearArtChars OR coalesce($2, false),
        ClearBarcodes = s.ClearBarcodes OR coalesce($3, false),
        ClearCategories = s.ClearCategories OR coalesce($4, false),
        ClearDocStatuses = s.ClearDocStatuses OR coalesce($5, false),
        ClearPayStatuses = s.ClearPayStatuses OR coalesce($6, false),
        ClearPrices = s.ClearPrices OR coalesce($7, false),
        ClearProperties = s.ClearProperties OR coalesce($8, false),
        ClearPropertyValues = s.ClearPropertyValues OR coalesce($9, false),
        ClearShops = s.ClearShops OR coalesce($10, false),
        ClearPartners = s.ClearPartners OR coalesce($11, false),
        ClearUsers = s.ClearUsers OR coalesce($12, false),
        ClearDeliveryReasonsCancel = s.ClearDeliveryReasonsCancel OR coalesce($13, false),
        ClearImages = s.ClearImages OR coalesce($14, false),
        ClearComplexArtChars = s.ClearComplexArtChars OR coalesce($15, false)
    WHERE s.DeviceSN = $1;
$$;

-- Always one row; all false for a device with nothing on its stack.
CREATE OR REPLACE FUNCTION DeviceGetStackData(DeviceSN text) RETURNS TABLE (
    GetArts boolean, GetComplexArtChars boolean, GetBarcodes boolean, GetCategories boolean,
    GetDocStatuses boolean, GetPayStatuses boolean, GetPrices boolean, GetProperties boolean,
    GetPropertyValues boolean, GetShops boolean, GetPartners boolean, GetUsers boolean,
    GetDeliveryReasonsCancel boolean, GetImages boolean,
    ClearArts boolean, ClearComplexArtChars boolean, ClearBarcodes boolean, ClearCategories boolean,
    ClearDocStatuses boolean, ClearPayStatuses boolean, ClearPrices boolean, ClearProperties boolean,
    ClearPropertyValues boolean, ClearShops boolean, ClearUsers boolean,
    ClearDeliveryReasonsCancel boolean, ClearImages boolean)
LANGUAGE sql AS $$
    SELECT coalesce(s.GetArts, false), coalesce(s.GetComplexArtChars, false), coalesce(s.GetBarcodes, false),
           coalesce(s.GetCategories, false), coalesce(s.GetDocStatuses, false), coalesce(s.GetPayStatuses, false),
           coalesce(s.GetPrices, false), coalesce(s.GetProperties, false), coalesce(s.GetPropertyValues, false),
           coalesce(s.GetShops, false), coalesce(s.GetPartners, false), coalesce(s.GetUsers, false),
           coalesce(s.GetDeliveryReasonsCancel, false), coalesce(s.GetImages, false),
           coalesce(s.ClearArts, false), coalesce(s.ClearComplexArtChars, false), coalesce(s.ClearBarcodes, false),
           coalesce(s.ClearCategories, false), coalesce(s.ClearDocStatuses, false), coalesce(s.ClearPayStatuses, false),
           coalesce(s.ClearPrices, false), coalesce(s.ClearProperties, false), coalesce(s.ClearPropertyValues, false),
           coalesce(s.ClearShops, false), coalesce(s.ClearUsers, false),
           coalesce(s.ClearDeliveryReasonsCancel, false), coalesce(s.ClearImages, false)
    FROM (SELECT 1) one LEFT JOIN DeviceStacks s ON s.DeviceSN = $1;
$$;

CREATE OR REPLACE FUNCTION DeviceRemoveArtsFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetArts = false, ClearArts = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveArtCharsFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetArtChars = false, ClearArtChars = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveComplexArtCharsFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetComplexArtChars = false, ClearComplexArtChars = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveBarcodesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetBarcodes = false, ClearBarcodes = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveCategoriesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetCategories = false, ClearCategories = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveDocStatusesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetDocStatuses = false, ClearDocStatuses = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemovePricesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetPrices = false, ClearPrices = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemovePropertiesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetProperties = false, ClearProperties = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemovePropertyValuesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetPropertyValues = false, ClearPropertyValues = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemovePayStatusesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetPayStatuses = false, ClearPayStatuses = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveShopsFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetShops = false, ClearShops = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemovePartnersFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetPartners = false, ClearPartners = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveUsersFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetUsers = false, ClearUsers = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveImagesFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetImages = false, ClearImages = false WHERE s.DeviceSN = $1; $$;
CREATE OR REPLACE FUNCTION DeviceRemoveDeliveryReasonsCancelFromStack(DeviceSN text) RETURNS void LANGUAGE sql AS $$
    UPDATE DeviceStacks s SET GetDeliveryReasonsCancel = false, ClearDeliveryReasonsCancel = false WHERE s.DeviceSN = $1; $$;

-- ---------------------------------------------------------------------------------------------
-- Device reads: rows of a kind only while it is on the device's stack (see the top).

CREATE OR REPLACE FUNCTION DeviceGetArts(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, CategoryID int, Description text, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, coalesce(r.Category_ID, 0), r.Description, r.IsUpdated, r.IsDeleted
    FROM Arts r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetArts OR s.ClearArts) AND NOT (s.ClearArts AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetArtChars(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, NDS numeric, ArtID int, SubjectType int, FiscalTags text,
    IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.NDS, coalesce(r.Art_ID, 0), r.SubjectType, r.FiscalTags, r.IsUpdated, r.IsDeleted
    FROM ArtChars r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetArtChars OR s.ClearArtChars) AND NOT (s.ClearArtChars AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetComplexArtChars(DeviceSN text) RETURNS TABLE (
    ServerID int, ArtChar_ServerID int, Parent_ServerID int, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.ArtChar_ID, r.Parent_ID, r.IsDeleted
    FROM ComplexArtChars r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetComplexArtChars OR s.ClearComplexArtChars) AND NOT (s.ClearComplexArtChars AND r.IsDeleted)
    ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetCategories(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, ParentID int, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, coalesce(r.Parent_ID, 0), r.IsUpdated, r.IsDeleted
    FROM Categories r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetCategories OR s.ClearCategories) AND NOT (s.ClearCategories AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetPrices(DeviceSN text) RETURNS TABLE (
    ServerID int, PriceSale numeric, Price numeric, ArtCharID int, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.PriceSale, r.Price, r.ArtChar_ID, r.IsUpdated, r.IsDeleted
    FROM Prices r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetPrices OR s.ClearPrices) AND NOT (s.ClearPrices AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetShops(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, Address text, Information text, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.Address, r.Information, r.IsUpdated, r.IsDeleted
    FROM Shops r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetShops OR s.ClearShops) AND NOT (s.ClearShops AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetPartners(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, Information text, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.Information, r.IsUpdated, r.IsDeleted
    FROM Partners r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetPartners OR s.ClearPartners) AND NOT (s.ClearPartners AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetUsers(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, Password text, Barcode text, IsSeller boolean, IsDelivery boolean,
    CanChangePrice boolean, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.Password, r.Barcode, r.IsSeller, r.IsDelivery, r.CanChangePrice, r.IsUpdated, r.IsDeleted
    FROM Users r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetUsers OR s.ClearUsers) AND NOT (s.ClearUsers AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetPropertyValues(DeviceSN text) RETURNS TABLE (
    ServerID int, Value text, ArtCharID int, PropertyID int, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Value, coalesce(r.ArtChar_ID, 0), coalesce(r.Property_ID, 0), r.IsUpdated, r.IsDeleted
    FROM PropertyValues r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetPropertyValues OR s.ClearPropertyValues) AND NOT (s.ClearPropertyValues AND r.IsDeleted)
    ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetProperties(DeviceSN text) RETURNS TABLE (
    ServerID int, Name text, IsSelectable boolean, IsTitle boolean, ParentID int,
    IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.IsSelectable, r.IsTitle, coalesce(r.Parent_ID, 0), r.IsUpdated, r.IsDeleted
    FROM Properties r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetProperties OR s.ClearProperties) AND NOT (s.ClearProperties AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetDeliveryReasonsCancel(DeviceSN text) RETURNS TABLE (
    ServerID int, Value text, WithComment boolean, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Value, r.WithComment, r.IsUpdated, r.IsDeleted
    FROM DeliveryReasonsCancel r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetDeliveryReasonsCancel OR s.ClearDeliveryReasonsCancel)
      AND NOT (s.ClearDeliveryReasonsCancel AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetBarcodes(DeviceSN text) RETURNS TABLE (
    Barcode text, ArtCharID int, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.Barcode, r.ArtChar_ID, r.IsUpdated, r.IsDeleted
    FROM Barcodes r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetBarcodes OR s.ClearBarcodes) AND NOT (s.ClearBarcodes AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetPayStatuses(DeviceSN text) RETURNS TABLE (
    ServerID int, Value text, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Value, r.IsUpdated, r.IsDeleted
    FROM PayStatuses r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetPayStatuses OR s.ClearPayStatuses) AND NOT (s.ClearPayStatuses AND r.IsDeleted) ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION DeviceGetDocStatuses(DeviceSN text) RETURNS TABLE (
    ServerID int, Value text, IsUpdated boolean, IsDeleted boolean)
LANGUAGE sql AS $$
    SELECT r.ID, r.Value, r.IsUpdated, r.IsDeleted
    FROM DocStatuses r JOIN DeviceStacks s ON s.DeviceSN = $1
    WHERE (s.GetDocStatuses OR s.ClearDocStatuses) AND NOT (s.ClearDocStatuses AND r.IsDeleted) ORDER BY r.ID;
$$;

-- GetArtImages: a picture's folder is named by its art char's OutID; no row when none matches.
CREATE OR REPLACE FUNCTION GetArtCharInnerIDByOutID(outID text) RETURNS TABLE (ID int)
LANGUAGE sql AS $$
    SELECT r.ID FROM ArtChars r WHERE r.OutID = $1 AND NOT r.IsDeleted;
$$;

-- ---------------------------------------------------------------------------------------------
-- Reads for the admin program and the delivery documents (not tied to a device's stack)

CREATE OR REPLACE FUNCTION GetShops() RETURNS TABLE (ServerID int, Name text, Address text, Information text)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.Address, r.Information FROM Shops r WHERE NOT r.IsDeleted ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION GetPayStatuses() RETURNS TABLE (ServerID int, Value text)
LANGUAGE sql AS $$
    SELECT r.ID, r.Value FROM PayStatuses r WHERE NOT r.IsDeleted ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION GetDocStatuses() RETURNS TABLE (ServerID int, Value text)
LANGUAGE sql AS $$
    SELECT r.ID, r.Value FROM DocStatuses r WHERE NOT r.IsDeleted ORDER BY r.ID;
$$;

CREATE OR REPLACE FUNCTION GetArtChars(Art_ID int) RETURNS TABLE (
    ServerID int, Name text, NDS numeric, SubjectType int, FiscalTags text)
LANGUAGE sql AS $$
    SELECT r.ID, r.Name, r.NDS, r.SubjectType, r.FiscalTags
    FROM ArtChars r WHERE r.Art_ID = $1 AND NOT r.IsDeleted ORDER BY r.ID;
$$;

-- ---------------------------------------------------------------------------------------------
-- Look-ups

-- No row for an unknown or deleted card (the C# then answers null).
CREATE OR REPLACE FUNCTION DeviceGetBuyerCardByBarcode(Barcode text) RETURNS TABLE (ServerID int, PercentSale numeric)
LANGUAGE sql AS $$
    SELECT r.ID, r.PercentSale FROM BuyerCards r WHERE r.Barcode = $1 AND NOT r.IsDeleted ORDER BY r.ID;
$$;

-- The imported rest of the art char in all shops (UserID is passed but plays no part).
CREATE OR REPLACE FUNCTION GetAviableCharCount(ArtCharID int, UserID int = 0) RETURNS TABLE (Qty numeric)
LANGUAGE sql AS $$
    SELECT coalesce(sum(r.Qty), 0) FROM Rests r WHERE r.ArtChar_ID = $1 AND NOT r.IsDeleted;
$$;

CREATE OR REPLACE FUNCTION GetAviableCharCountOnShop(ArtCharID int, ShopID int, UserID int = 0) RETURNS TABLE (Qty numeric)
LANGUAGE sql AS $$
    SELECT coalesce(sum(r.Qty), 0) FROM Rests r WHERE r.ArtChar_ID = $1 AND r.Shop_ID = $2 AND NOT r.IsDeleted;
$$;

-- Part of the stand-in for Microsoft SQL Server: the FenroRia database (tables and one function
-- per procedure) in PostgreSQL's dialect. This part: seller orders and order refunds
-- (the Device...Order... procedures called by SolriFen/src/Core/EvdeTecDevicesDownloads.cs).
-- It goes after the catalogue part: it names the core tables Devices, Users, Shops, Partners,
-- ArtChars, ComplexArtChars, BuyerCards, DocStatuses, PayStatuses by id, without foreign keys.
--
-- States of an order and of an order refund (column State):
--   'Оформляется' (being made out) from Create... until Finish...; 'Завершен' (finished) after.
--   A refund is made only for a finished order; deleting an order deletes its refunds.
-- Refund lines: ArtChar_ID = -1 is a refund of a fixed sum (Qty * Price), stored with
--   OrderDetail_ID = -1. Any other ArtChar_ID must be a line of the refunded order
--   (OrderDetail_ID = that line).
-- Dates come as text ('yyyy-MM-dd HH:mm:ss' as the C# Utils write them; 'dd.MM.yyyy HH:mm:ss'
--   and other forms PostgreSQL reads are taken too; empty or unreadable gives the server time)
--   and go back as text 'yyyy-MM-dd HH:mm:ss'.

CREATE TABLE Orders (
    ID serial PRIMARY KEY,
    OutID text NOT NULL DEFAULT gen_random_uuid()::text,
    Number text,
    Date timestamp NOT NULL,
    DateFinish timestamp,
    State text NOT NULL DEFAULT 'Оформляется',
    Device_ID int,
    DeviceSN text,
    User_ID int NOT NULL,
    Shop_ID int,
    Address text,
    FiscalTags text,
    Email text,
    Phone text,
    Comment text,
    TypePay int,
    KKMNumber text,
    KKMSessionNumber int,
    ChequeNumber text,
    ChequeDatePrint text,
    FiscalNumber text,
    FiscalReason text,
    BuyerCard_ID int,
    DocStatus_ID int,
    PayStatus_ID int,
    Partner_ID int,
    ClientNotificationType int,
    IsUnloaded bool NOT NULL DEFAULT false,
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreated timestamp NOT NULL DEFAULT now()
);

CREATE TABLE OrderDetails (
    ID serial PRIMARY KEY,
    Order_ID int NOT NULL REFERENCES Orders(ID) ON DELETE CASCADE,
    ArtChar_ID int NOT NULL,
    Qty numeric NOT NULL,
    Price numeric NOT NULL
);
CREATE INDEX OrderDetails_Order_ID ON OrderDetails(Order_ID);

-- A line of a set: one component (ComplexArtChars row) of an order line.
CREATE TABLE OrderComplexDetails (
    ID serial PRIMARY KEY,
    OrderDetail_ID int NOT NULL REFERENCES OrderDetails(ID) ON DELETE CASCADE,
    ComplexArtChar_ID int,
    Qty numeric
);
CREATE INDEX OrderComplexDetails_OrderDetail_ID ON OrderComplexDetails(OrderDetail_ID);

CREATE TABLE OrderPayments (
    ID serial PRIMARY KEY,
    Order_ID int NOT NULL REFERENCES Orders(ID) ON DELETE CASCADE,
    Value numeric NOT NULL,
    TypePay int,
    CardValue text,
    CardHolder text,
    CardTransactionID text,
    DateCreated timestamp NOT NULL DEFAULT now()
);
CREATE INDEX OrderPayments_Order_ID ON OrderPayments(Order_ID);

CREATE TABLE OrderRefunds (
    ID serial PRIMARY KEY,
    OutID text NOT NULL DEFAULT gen_random_uuid()::text,
    Number text,
    Order_ID int NOT NULL REFERENCES Orders(ID) ON DELETE CASCADE,
    Date timestamp NOT NULL,
    DateFinish timestamp,
    State text NOT NULL DEFAULT 'Оформляется',
    Device_ID int,
    DeviceSN text,
    User_ID int NOT NULL,
    FiscalTags text,
    Comment text,
    Email text,
    Phone text,
    Address text,
    TypePay int,
    KKMNumber text,
    KKMSessionNumber int,
    ChequeNumber text,
    ChequeDatePrint text,
    FiscalNumber text,
    FiscalReason text,
    DocStatus_ID int,
    PayStatus_ID int,
    Partner_ID int,
    ClientNotificationType int,
    IsUnloaded bool NOT NULL DEFAULT false,
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreated timestamp NOT NULL DEFAULT now()
);
CREATE INDEX OrderRefunds_Order_ID ON OrderRefunds(Order_ID);

-- OrderDetail_ID and ArtChar_ID are -1 on a fixed-sum line (IsFixedSum).
CREATE TABLE OrderRefundDetails (
    ID serial PRIMARY KEY,
    OrderRefund_ID int NOT NULL REFERENCES OrderRefunds(ID) ON DELETE CASCADE,
    OrderDetail_ID int NOT NULL,
    ArtChar_ID int NOT NULL,
    IsFixedSum bool NOT NULL,
    Qty numeric NOT NULL,
    Price numeric NOT NULL
);
CREATE INDEX OrderRefundDetails_OrderRefund_ID ON OrderRefundDetails(OrderRefund_ID);

CREATE TABLE OrderRefundPayments (
    ID serial PRIMARY KEY,
    OrderRefund_ID int NOT NULL REFERENCES OrderRefunds(ID) ON DELETE CASCADE,
    Value numeric NOT NULL,
    TypePay int,
    CardValue text,
    CardHolder text,
    CardTransactionID text,
    DateCreated timestamp NOT NULL DEFAULT now()
);
CREATE INDEX OrderRefundPayments_OrderRefund_ID ON OrderRefundPayments(OrderRefund_ID);

-- Helper (no procedure): a device date string to timestamp; NULL when empty or unreadable.
CREATE OR REPLACE FUNCTION OrdersParseDate(s text) RETURNS timestamp LANGUAGE plpgsql AS $$
BEGIN
    s := btrim(coalesce(s, ''));
    IF s = '' THEN
        RETURN NULL;
    ELSIF s ~ '^\d{1,2}\.\d{1,2}\.\d{4}' THEN
        RETURN to_timestamp(s, 'DD.MM.YYYY HH24:MI:SS')::timestamp;
    ELSIF s ~ '^\d{12}$' THEN
        RETURN to_timestamp(s, 'DDMMYYYYHH24MI')::timestamp;
    ELSE
        RETURN s::timestamp;
    END IF;
EXCEPTION WHEN others THEN
    RETURN NULL;
END $$;

-- ===================================================================== orders

-- CreateOrder: the new order with its server ID, OutID, date and number; no row (C#: null)
-- when the user is unknown, or a shop id > 0 names no shop.
CREATE OR REPLACE FUNCTION DeviceCreateOrder(DeviceSN text, UserID int, Shop_ID int,
    DateOfCreateStr text, Address text, FiscalTags text)
RETURNS TABLE (ServerID int, OutID text, Date text, Number text)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    dev_id int;
    new_id int;
BEGIN
    SELECT d.ID INTO dev_id FROM Devices d WHERE d.SN = DeviceSN AND NOT coalesce(d.IsDeleted, false);
    IF NOT EXISTS (SELECT 1 FROM Users u WHERE u.ID = UserID) THEN
        RETURN;
    END IF;
    IF coalesce(Shop_ID, 0) > 0 AND NOT EXISTS (SELECT 1 FROM Shops s WHERE s.ID = Shop_ID) THEN
        RETURN;
    END IF;
    INSERT INTO Orders (Date, Device_ID, DeviceSN, User_ID, Shop_ID, Address, FiscalTags)
    VALUES (coalesce(OrdersParseDate(DateOfCreateStr), now()::timestamp(0)), dev_id, DeviceSN,
            UserID, CASE WHEN Shop_ID > 0 THEN Shop_ID END, Address, FiscalTags)
    RETURNING ID INTO new_id;
    UPDATE Orders o SET Number = lpad(o.ID::text, 8, '0') WHERE o.ID = new_id;
    RETURN QUERY
        SELECT o.ID, o.OutID, to_char(o.Date, 'YYYY-MM-DD HH24:MI:SS'), o.Number
        FROM Orders o WHERE o.ID = new_id;
END $$;

-- FinishOrder: sets the finish date and the state 'Завершен'. Finishing a finished order
-- again answers 1 and keeps the first finish date (a device may repeat the call).
CREATE OR REPLACE FUNCTION DeviceFinishOrder(OrderID int, DateOfFinishStr text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET DateFinish = coalesce(o.DateFinish, OrdersParseDate(DeviceFinishOrder.DateOfFinishStr),
                                  now()::timestamp(0)),
            State = 'Завершен', IsUpdated = true
        WHERE o.ID = DeviceFinishOrder.OrderID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- DeleteOrder: removes the order with its lines, complex lines, payments and refunds; 0 when
-- the order does not exist.
CREATE OR REPLACE FUNCTION DeviceDeleteOrder(InnerID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH d AS (
        DELETE FROM Orders o
        WHERE o.ID = DeviceDeleteOrder.InnerID
        RETURNING 1)
    SELECT count(*)::int FROM d
$$;

-- AddOrderDetail: a new order line; reads ServerID, 0 when the order or art char is not there.
CREATE OR REPLACE FUNCTION DeviceAddOrderDetail(Order_ID int, ArtChar_ID int, Qty numeric, Price numeric)
RETURNS TABLE (ServerID int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    new_id int := 0;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Orders o WHERE o.ID = Order_ID)
       OR NOT EXISTS (SELECT 1 FROM ArtChars a WHERE a.ID = ArtChar_ID) THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    INSERT INTO OrderDetails (Order_ID, ArtChar_ID, Qty, Price)
    VALUES (Order_ID, ArtChar_ID, Qty, Price)
    RETURNING ID INTO new_id;
    UPDATE Orders o SET IsUpdated = true WHERE o.ID = Order_ID;
    RETURN QUERY SELECT new_id;
END $$;

-- AddOrderComplexDetail: a complex line of an order line; reads IsSuccess, which the contract
-- says is the new complex line's id (for DeleteOrderComplexDetail), 0 when the order line is not
-- there. An @OrderComplexDetail_ServerID that names an existing complex line of the same order
-- line updates it.
CREATE OR REPLACE FUNCTION DeviceAddOrderComplexDetail(OrderDetail_ServerID int,
    OrderComplexDetail_ServerID int, ComplexArtChar_ServerID int, Qty numeric)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    new_id int := 0;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM OrderDetails od WHERE od.ID = OrderDetail_ServerID) THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    UPDATE OrderComplexDetails c SET ComplexArtChar_ID = ComplexArtChar_ServerID, Qty = DeviceAddOrderComplexDetail.Qty
    WHERE c.ID = OrderComplexDetail_ServerID AND c.OrderDetail_ID = OrderDetail_ServerID
    RETURNING c.ID INTO new_id;
    IF new_id IS NULL OR new_id = 0 THEN
        INSERT INTO OrderComplexDetails (OrderDetail_ID, ComplexArtChar_ID, Qty)
        VALUES (OrderDetail_ServerID, ComplexArtChar_ServerID, Qty)
        RETURNING ID INTO new_id;
    END IF;
    UPDATE Orders o SET IsUpdated = true
    FROM OrderDetails od WHERE od.ID = OrderDetail_ServerID AND o.ID = od.Order_ID;
    RETURN QUERY SELECT new_id;
END $$;

-- UpdateOrderDetail: new quantity and price of an order line.
CREATE OR REPLACE FUNCTION DeviceUpdateOrderDetail(DetailServerID int, Qty numeric, Price numeric)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderDetails od
        SET Qty = DeviceUpdateOrderDetail.Qty, Price = DeviceUpdateOrderDetail.Price
        WHERE od.ID = DeviceUpdateOrderDetail.DetailServerID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- DeleteOrderDetail: removes an order line (and its complex lines).
CREATE OR REPLACE FUNCTION DeviceDeleteOrderDetail(DetailServerID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH d AS (
        DELETE FROM OrderDetails od WHERE od.ID = DeviceDeleteOrderDetail.DetailServerID
        RETURNING 1)
    SELECT count(*)::int FROM d
$$;

-- DeleteOrderComplexDetail: removes a complex line.
CREATE OR REPLACE FUNCTION DeviceDeleteOrderComplexDetail(ComplexDetailServerID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH d AS (
        DELETE FROM OrderComplexDetails c WHERE c.ID = DeviceDeleteOrderComplexDetail.ComplexDetailServerID
        RETURNING 1)
    SELECT count(*)::int FROM d
$$;

-- AddOrderPayment: one more payment of the order.
CREATE OR REPLACE FUNCTION DeviceAddOrderPayment(OrderID int, Value numeric, CardValue text,
    CardHolder text, CardTransactionID text, TypePay int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH i AS (
        INSERT INTO OrderPayments (Order_ID, Value, TypePay, CardValue, CardHolder, CardTransactionID)
        SELECT o.ID, DeviceAddOrderPayment.Value, DeviceAddOrderPayment.TypePay,
               DeviceAddOrderPayment.CardValue, DeviceAddOrderPayment.CardHolder,
               DeviceAddOrderPayment.CardTransactionID
        FROM Orders o
        WHERE o.ID = DeviceAddOrderPayment.OrderID
        RETURNING 1)
    SELECT count(*)::int FROM i
$$;

-- Header fields of an order: IsSuccess 1 when the order exists (and a status, card or partner
-- id > 0 names an existing row; an id <= 0 clears the field).
CREATE OR REPLACE FUNCTION DeviceUpdateOrderEmail(OrderID int, Email text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE Orders o SET Email = DeviceUpdateOrderEmail.Email, IsUpdated = true
               WHERE o.ID = DeviceUpdateOrderEmail.OrderID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderPhone(OrderID int, Phone text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE Orders o SET Phone = DeviceUpdateOrderPhone.Phone, IsUpdated = true
               WHERE o.ID = DeviceUpdateOrderPhone.OrderID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderComment(OrderID int, Comment text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE Orders o SET Comment = DeviceUpdateOrderComment.Comment, IsUpdated = true
               WHERE o.ID = DeviceUpdateOrderComment.OrderID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderAddress(OrderID int, Address text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE Orders o SET Address = DeviceUpdateOrderAddress.Address, IsUpdated = true
               WHERE o.ID = DeviceUpdateOrderAddress.OrderID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderTypePay(OrderID int, TypePay int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE Orders o SET TypePay = DeviceUpdateOrderTypePay.TypePay, IsUpdated = true
               WHERE o.ID = DeviceUpdateOrderTypePay.OrderID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- The C# sends the cheque number quoted ('123'): text.
CREATE OR REPLACE FUNCTION DeviceUpdateOrderChequeData(OrderID int, KKMNumber text,
    KKMSessionNumber int, ChequeNumber text, ChequeDatePrint text, FiscalNumber text,
    FiscalReason text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET KKMNumber = DeviceUpdateOrderChequeData.KKMNumber,
            KKMSessionNumber = DeviceUpdateOrderChequeData.KKMSessionNumber,
            ChequeNumber = DeviceUpdateOrderChequeData.ChequeNumber,
            ChequeDatePrint = DeviceUpdateOrderChequeData.ChequeDatePrint,
            FiscalNumber = DeviceUpdateOrderChequeData.FiscalNumber,
            FiscalReason = DeviceUpdateOrderChequeData.FiscalReason,
            IsUpdated = true
        WHERE o.ID = DeviceUpdateOrderChequeData.OrderID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderBuyerCard(OrderID int, BuyerCardID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET BuyerCard_ID = CASE WHEN DeviceUpdateOrderBuyerCard.BuyerCardID > 0
                                THEN DeviceUpdateOrderBuyerCard.BuyerCardID END,
            IsUpdated = true
        WHERE o.ID = DeviceUpdateOrderBuyerCard.OrderID
          AND (DeviceUpdateOrderBuyerCard.BuyerCardID <= 0 OR EXISTS (
               SELECT 1 FROM BuyerCards b WHERE b.ID = DeviceUpdateOrderBuyerCard.BuyerCardID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderDocStatus(OrderID int, DocStatusID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET DocStatus_ID = CASE WHEN DeviceUpdateOrderDocStatus.DocStatusID > 0
                                THEN DeviceUpdateOrderDocStatus.DocStatusID END,
            IsUpdated = true
        WHERE o.ID = DeviceUpdateOrderDocStatus.OrderID
          AND (DeviceUpdateOrderDocStatus.DocStatusID <= 0 OR EXISTS (
               SELECT 1 FROM DocStatuses s WHERE s.ID = DeviceUpdateOrderDocStatus.DocStatusID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderPayStatus(OrderServerID int, PayStatusServerID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET PayStatus_ID = CASE WHEN DeviceUpdateOrderPayStatus.PayStatusServerID > 0
                                THEN DeviceUpdateOrderPayStatus.PayStatusServerID END,
            IsUpdated = true
        WHERE o.ID = DeviceUpdateOrderPayStatus.OrderServerID
          AND (DeviceUpdateOrderPayStatus.PayStatusServerID <= 0 OR EXISTS (
               SELECT 1 FROM PayStatuses s WHERE s.ID = DeviceUpdateOrderPayStatus.PayStatusServerID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderPartner(OrderServerID int, PartnerServerID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET Partner_ID = CASE WHEN DeviceUpdateOrderPartner.PartnerServerID > 0
                              THEN DeviceUpdateOrderPartner.PartnerServerID END,
            IsUpdated = true
        WHERE o.ID = DeviceUpdateOrderPartner.OrderServerID
          AND (DeviceUpdateOrderPartner.PartnerServerID <= 0 OR EXISTS (
               SELECT 1 FROM Partners p WHERE p.ID = DeviceUpdateOrderPartner.PartnerServerID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- The C# names the order id @OrderRefundID here; it is the order's id.
CREATE OR REPLACE FUNCTION DeviceUpdateOrderClientNotificationType(OrderRefundID int,
    NotificationType int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE Orders o
        SET ClientNotificationType = DeviceUpdateOrderClientNotificationType.NotificationType,
            IsUpdated = true
        WHERE o.ID = DeviceUpdateOrderClientNotificationType.OrderRefundID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- ============================================================== order refunds

-- CreateOrderRefund: a refund of a finished order, state 'Оформляется'; returns its server ID,
-- date, number and comment. No row (C#: null) when the user or the finished order is not there.
CREATE OR REPLACE FUNCTION DeviceCreateOrderRefund(DeviceSN text, OrderInnerID int, User_ID int,
    DateOfCreateStr text, FiscalTags text)
RETURNS TABLE (ServerID int, Date text, Number text, Comment text)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    dev_id int;
    new_id int;
BEGIN
    SELECT d.ID INTO dev_id FROM Devices d WHERE d.SN = DeviceSN AND NOT coalesce(d.IsDeleted, false);
    IF NOT EXISTS (SELECT 1 FROM Users u WHERE u.ID = User_ID)
       OR NOT EXISTS (SELECT 1 FROM Orders o WHERE o.ID = OrderInnerID AND o.State = 'Завершен') THEN
        RETURN;
    END IF;
    INSERT INTO OrderRefunds (Order_ID, Date, Device_ID, DeviceSN, User_ID, FiscalTags,
                              Email, Phone, Address, Partner_ID)
    SELECT o.ID, coalesce(OrdersParseDate(DateOfCreateStr), now()::timestamp(0)), dev_id,
           DeviceSN, User_ID, FiscalTags, o.Email, o.Phone, o.Address, o.Partner_ID
    FROM Orders o WHERE o.ID = OrderInnerID
    RETURNING ID INTO new_id;
    UPDATE OrderRefunds r
    SET Number = lpad(r.ID::text, 8, '0'),
        Comment = 'Возврат по заказу № ' || o.Number || ' от ' || to_char(o.Date, 'DD.MM.YYYY')
    FROM Orders o
    WHERE r.ID = new_id AND o.ID = r.Order_ID;
    RETURN QUERY
        SELECT r.ID, to_char(r.Date, 'YYYY-MM-DD HH24:MI:SS'), r.Number, r.Comment
        FROM OrderRefunds r WHERE r.ID = new_id;
END $$;

-- AddOrderRefundDetail: a line of the refund; returns its ID, 0 when the refund is not there.
-- ArtChar_ID = -1: fixed sum Qty * Price (OrderDetail_ID -1). Otherwise the art char must be a
-- line of the refunded order.
CREATE OR REPLACE FUNCTION DeviceAddOrderRefundDetail(OrderRefund_ID int, Qty numeric,
    Price numeric, ArtChar_ID int)
RETURNS TABLE (ServerID int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    od_id int := -1;
    new_id int;
BEGIN
    IF ArtChar_ID <> -1 THEN
        SELECT min(od.ID) INTO od_id FROM OrderRefunds r JOIN OrderDetails od ON od.Order_ID = r.Order_ID
        WHERE r.ID = OrderRefund_ID AND od.ArtChar_ID = ArtChar_ID;
    END IF;
    IF od_id IS NULL OR NOT EXISTS (SELECT 1 FROM OrderRefunds r WHERE r.ID = OrderRefund_ID) THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    INSERT INTO OrderRefundDetails (OrderRefund_ID, OrderDetail_ID, ArtChar_ID, IsFixedSum, Qty, Price)
    VALUES (OrderRefund_ID, od_id, ArtChar_ID, ArtChar_ID = -1, Qty, Price)
    RETURNING ID INTO new_id;
    UPDATE OrderRefunds r SET IsUpdated = true WHERE r.ID = OrderRefund_ID;
    RETURN QUERY SELECT new_id;
END $$;

-- UpdateOrderRefundDetail: new quantity and price of a refund line.
CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundDetail(DetailServerID int, Qty numeric,
    Price numeric)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefundDetails rd SET Qty = DeviceUpdateOrderRefundDetail.Qty,
                                         Price = DeviceUpdateOrderRefundDetail.Price
        WHERE rd.ID = DeviceUpdateOrderRefundDetail.DetailServerID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- DeleteOrderRefundDetail: removes a refund line.
CREATE OR REPLACE FUNCTION DeviceDeleteOrderRefundDetail(Detail_ID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH d AS (
        DELETE FROM OrderRefundDetails rd WHERE rd.ID = DeviceDeleteOrderRefundDetail.Detail_ID
        RETURNING 1)
    SELECT count(*)::int FROM d
$$;

-- AddOrderRefundPayment: one more payment of the refund; TypePay as in AddOrderPayment.
CREATE OR REPLACE FUNCTION DeviceAddOrderRefundPayment(OrderRefundID int, Value numeric,
    CardValue text, CardHolder text, CardTransactionID text, TypePay int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH i AS (
        INSERT INTO OrderRefundPayments (OrderRefund_ID, Value, TypePay, CardValue, CardHolder,
                                         CardTransactionID)
        SELECT r.ID, DeviceAddOrderRefundPayment.Value, DeviceAddOrderRefundPayment.TypePay,
               DeviceAddOrderRefundPayment.CardValue, DeviceAddOrderRefundPayment.CardHolder,
               DeviceAddOrderRefundPayment.CardTransactionID
        FROM OrderRefunds r
        WHERE r.ID = DeviceAddOrderRefundPayment.OrderRefundID
        RETURNING 1)
    SELECT count(*)::int FROM i
$$;

-- FinishOrderRefund: sets the finish date and the state 'Завершен' (again: 1, first date kept).
CREATE OR REPLACE FUNCTION DeviceFinishOrderRefund(RefundID int, DateOfFinishStr text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefunds r
        SET DateFinish = coalesce(r.DateFinish, OrdersParseDate(DeviceFinishOrderRefund.DateOfFinishStr),
                                  now()::timestamp(0)),
            State = 'Завершен', IsUpdated = true
        WHERE r.ID = DeviceFinishOrderRefund.RefundID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- DeleteOrderRefund: removes the refund with its lines and payments.
CREATE OR REPLACE FUNCTION DeviceDeleteOrderRefund(OrderRefundID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH d AS (DELETE FROM OrderRefunds r WHERE r.ID = DeviceDeleteOrderRefund.OrderRefundID
               RETURNING 1)
    SELECT count(*)::int FROM d
$$;

-- Header fields of a refund: IsSuccess 1 when the refund exists (and a status or partner id > 0
-- names an existing row; an id <= 0 clears the field).
CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundEmail(OrderRefundID int, Email text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE OrderRefunds r SET Email = DeviceUpdateOrderRefundEmail.Email, IsUpdated = true
               WHERE r.ID = DeviceUpdateOrderRefundEmail.OrderRefundID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundPhone(OrderRefundID int, Phone text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE OrderRefunds r SET Phone = DeviceUpdateOrderRefundPhone.Phone, IsUpdated = true
               WHERE r.ID = DeviceUpdateOrderRefundPhone.OrderRefundID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundAddress(OrderRefundID int, Address text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE OrderRefunds r SET Address = DeviceUpdateOrderRefundAddress.Address, IsUpdated = true
               WHERE r.ID = DeviceUpdateOrderRefundAddress.OrderRefundID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundComment(OrderRefundID int, Comment text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE OrderRefunds r SET Comment = DeviceUpdateOrderRefundComment.Comment, IsUpdated = true
               WHERE r.ID = DeviceUpdateOrderRefundComment.OrderRefundID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundTypePay(OrderRefundID int, TypePay int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (UPDATE OrderRefunds r SET TypePay = DeviceUpdateOrderRefundTypePay.TypePay, IsUpdated = true
               WHERE r.ID = DeviceUpdateOrderRefundTypePay.OrderRefundID RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundChequeData(OrderRefundID int, KKMNumber text,
    KKMSessionNumber int, ChequeNumber text, ChequeDatePrint text, FiscalNumber text,
    FiscalReason text)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefunds r
        SET KKMNumber = DeviceUpdateOrderRefundChequeData.KKMNumber,
            KKMSessionNumber = DeviceUpdateOrderRefundChequeData.KKMSessionNumber,
            ChequeNumber = DeviceUpdateOrderRefundChequeData.ChequeNumber,
            ChequeDatePrint = DeviceUpdateOrderRefundChequeData.ChequeDatePrint,
            FiscalNumber = DeviceUpdateOrderRefundChequeData.FiscalNumber,
            FiscalReason = DeviceUpdateOrderRefundChequeData.FiscalReason,
            IsUpdated = true
        WHERE r.ID = DeviceUpdateOrderRefundChequeData.OrderRefundID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundDocStatus(OrderRefundID int, DocStatusID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefunds r
        SET DocStatus_ID = CASE WHEN DeviceUpdateOrderRefundDocStatus.DocStatusID > 0
                                THEN DeviceUpdateOrderRefundDocStatus.DocStatusID END,
            IsUpdated = true
        WHERE r.ID = DeviceUpdateOrderRefundDocStatus.OrderRefundID
          AND (DeviceUpdateOrderRefundDocStatus.DocStatusID <= 0 OR EXISTS (
               SELECT 1 FROM DocStatuses s WHERE s.ID = DeviceUpdateOrderRefundDocStatus.DocStatusID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundPayStatus(OrderRefundID int, PayStatusID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefunds r
        SET PayStatus_ID = CASE WHEN DeviceUpdateOrderRefundPayStatus.PayStatusID > 0
                                THEN DeviceUpdateOrderRefundPayStatus.PayStatusID END,
            IsUpdated = true
        WHERE r.ID = DeviceUpdateOrderRefundPayStatus.OrderRefundID
          AND (DeviceUpdateOrderRefundPayStatus.PayStatusID <= 0 OR EXISTS (
               SELECT 1 FROM PayStatuses s WHERE s.ID = DeviceUpdateOrderRefundPayStatus.PayStatusID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundPartner(OrderRefundID int, Partner_ID int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefunds r
        SET Partner_ID = CASE WHEN DeviceUpdateOrderRefundPartner.Partner_ID > 0
                              THEN DeviceUpdateOrderRefundPartner.Partner_ID END,
            IsUpdated = true
        WHERE r.ID = DeviceUpdateOrderRefundPartner.OrderRefundID
          AND (DeviceUpdateOrderRefundPartner.Partner_ID <= 0 OR EXISTS (
               SELECT 1 FROM Partners p WHERE p.ID = DeviceUpdateOrderRefundPartner.Partner_ID))
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

CREATE OR REPLACE FUNCTION DeviceUpdateOrderRefundClientNotificationType(OrderRefundID int,
    NotificationType int)
RETURNS TABLE (IsSuccess int) LANGUAGE sql AS $$
    WITH u AS (
        UPDATE OrderRefunds r
        SET ClientNotificationType = DeviceUpdateOrderRefundClientNotificationType.NotificationType,
            IsUpdated = true
        WHERE r.ID = DeviceUpdateOrderRefundClientNotificationType.OrderRefundID
        RETURNING 1)
    SELECT count(*)::int FROM u
$$;

-- Part of the stand-in for Microsoft SQL Server: the FenroRia database (tables and one function per
-- procedure) in PostgreSQL's dialect. This part: deliveries, delivery refunds, delivery tasks, their
-- device queues (StackDocs), GPS tracks, Z-reports and shift reports.
-- It refers to the core tables Devices, Users, ArtChars, Arts, DocStatuses, PayStatuses,
-- DeliveryReasonsCancel and BuyerCards by id (no foreign keys to them). Merged after the catalogue
-- and orders parts.
--
-- Queue rules:
-- * A document (DocType 1 delivery, 2 delivery refund, 3 delivery task) is queued for a device and
--   user in StackDocs when it is inserted (import, device-created refund, a task written by the back
--   office), when the import changes it, and when Take/Change...Owner moves it; a move to another
--   device also queues it for the old device (its user then sees the new owner).
-- * DeviceGet{Deliveries,DeliveryRefunds,DeliveryTasks} return the documents queued for the device
--   and user (user 0 / no user: any) and mark those queue rows sent; Remove...FromStack deletes the
--   sent rows, so a document queued again in between is not lost.
-- * StackDocDetails queues lines (DetailType 1 delivery detail, 2 delivery refund detail) the
--   same way; DeviceGet...Details return all live lines of the document plus deleted lines still
--   queued for the device.
-- * A call on a document id that does not exist (or is deleted) answers IsSuccess 0.

CREATE TABLE Deliveries (
    ID serial PRIMARY KEY,
    OutID text,
    Date text,
    DateStart text,
    DateFrom text,
    DateTo text,
    Number text,
    Barcode text,
    TypePay int NOT NULL DEFAULT 0,
    IsUnloaded bool NOT NULL DEFAULT false,
    Comment text,
    Phones text,
    Email text,
    Address text,
    ClientName text,
    Manager text,
    Priority int NOT NULL DEFAULT 0,
    FiscalTags text,
    DeviceSN text,
    Device_ID int,
    User_ID int,
    DocStatus_ID int,
    PayStatus_ID int,
    BuyerCard_ID int,
    ClientNotificationType int,
    KKMNumber text,
    KKMSessionNumber int,
    ChequeNumber text,
    ChequeDatePrint text,
    FiscalNumber text,
    FiscalReason text,
    IsTaken bool NOT NULL DEFAULT false,
    DateTaken timestamp,
    IsCanceled bool NOT NULL DEFAULT false,
    CancelReason text,
    IsFinished bool NOT NULL DEFAULT false,
    DateFinish text,
    IsNeedClearDetails bool NOT NULL DEFAULT false,
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreate timestamp NOT NULL DEFAULT now(),
    DateChange timestamp NOT NULL DEFAULT now()
);
CREATE UNIQUE INDEX deliveries_outid ON Deliveries (OutID) WHERE OutID IS NOT NULL;

CREATE TABLE DeliveryDetails (
    ID serial PRIMARY KEY,
    Delivery_ID int NOT NULL REFERENCES Deliveries (ID),
    ArtChar_ID int,
    Qty numeric NOT NULL DEFAULT 0,
    Price numeric NOT NULL DEFAULT 0,
    SumOfSale numeric NOT NULL DEFAULT 0,
    PercentOfSale numeric NOT NULL DEFAULT 0,
    NDS int NOT NULL DEFAULT 0,
    FiscalTags text,
    IsCanceled bool NOT NULL DEFAULT false,
    DeliveryReasonCancel_ID int,
    CommentCancel text,
    CanceledFrom_ID int,            -- a partial cancel splits the canceled quantity off this line
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false
);
CREATE INDEX deliverydetails_delivery ON DeliveryDetails (Delivery_ID);

CREATE TABLE DeliveryPayments (
    ID serial PRIMARY KEY,
    Delivery_ID int NOT NULL REFERENCES Deliveries (ID),
    Value numeric NOT NULL DEFAULT 0,
    TypePay int NOT NULL DEFAULT 0,
    CardValue text,
    CardHolder text,
    CardTransactionID text,
    IsPrepayed bool NOT NULL DEFAULT false,
    IsImported bool NOT NULL DEFAULT false,  -- written by the import (back office), not by a device
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreate timestamp NOT NULL DEFAULT now()
);
CREATE INDEX deliverypayments_delivery ON DeliveryPayments (Delivery_ID);

-- Prepayment sums a courier takes (DeviceAddDeliveryPrepayment).
CREATE TABLE DeliveryPrepayments (
    ID serial PRIMARY KEY,
    User_ID int,
    SumPrepayment numeric NOT NULL DEFAULT 0,
    DateCreate timestamp NOT NULL DEFAULT now()
);

CREATE TABLE DeliveryRefunds (
    ID serial PRIMARY KEY,
    OutID text,
    Delivery_ID int REFERENCES Deliveries (ID),
    Date text,
    DateStart text,
    DateFrom text,
    DateTo text,
    Number text,
    Barcode text,
    TypePay int NOT NULL DEFAULT 0,
    Comment text,
    Phones text,
    Email text,
    Address text,
    ClientName text,
    Manager text,
    Priority int NOT NULL DEFAULT 0,
    FiscalTags text,
    DeviceSN text,
    Device_ID int,
    User_ID int,
    DocStatus_ID int,
    PayStatus_ID int,
    ClientNotificationType int,
    KKMNumber text,
    KKMSessionNumber int,
    ChequeNumber text,
    ChequeDatePrint text,
    FiscalNumber text,
    FiscalReason text,
    IsTaken bool NOT NULL DEFAULT false,
    DateTaken timestamp,
    IsCanceled bool NOT NULL DEFAULT false,
    CancelReason text,
    IsFinished bool NOT NULL DEFAULT false,
    DateFinish text,
    IsNeedClearDetails bool NOT NULL DEFAULT false,
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreate timestamp NOT NULL DEFAULT now(),
    DateChange timestamp NOT NULL DEFAULT now()
);

CREATE TABLE DeliveryRefundDetails (
    ID serial PRIMARY KEY,
    DeliveryRefund_ID int NOT NULL REFERENCES DeliveryRefunds (ID),
    ArtChar_ID int,
    Qty numeric NOT NULL DEFAULT 0,
    Price numeric NOT NULL DEFAULT 0,
    SumOfSale numeric NOT NULL DEFAULT 0,
    PercentOfSale numeric NOT NULL DEFAULT 0,
    NDS int NOT NULL DEFAULT 0,
    FiscalTags text,
    IsUpdated bool NOT NULL DEFAULT false,   -- lines come from the device itself
    IsDeleted bool NOT NULL DEFAULT false
);
CREATE INDEX deliveryrefunddetails_refund ON DeliveryRefundDetails (DeliveryRefund_ID);

CREATE TABLE DeliveryRefundPayments (
    ID serial PRIMARY KEY,
    DeliveryRefund_ID int NOT NULL REFERENCES DeliveryRefunds (ID),
    Value numeric NOT NULL DEFAULT 0,
    TypePay int NOT NULL DEFAULT 0,
    CardValue text,
    CardHolder text,
    CardTransactionID text,
    IsPrepayed bool NOT NULL DEFAULT false,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreate timestamp NOT NULL DEFAULT now()
);
CREATE INDEX deliveryrefundpayments_refund ON DeliveryRefundPayments (DeliveryRefund_ID);

CREATE TABLE DeliveryTasks (
    ID serial PRIMARY KEY,
    OutID text,
    Date text,
    DateStart text,
    DateFrom text,
    DateTo text,
    Number text,
    Barcode text,
    Description text,
    Comment text,
    Phones text,
    Address text,
    Manager text,
    ClientName text,
    Priority int NOT NULL DEFAULT 0,
    DeviceSN text,
    Device_ID int,
    User_ID int,
    DocStatus_ID int,
    IsTaken bool NOT NULL DEFAULT false,
    DateTaken timestamp,
    IsCanceled bool NOT NULL DEFAULT false,
    CancelReason text,
    IsFinished bool NOT NULL DEFAULT false,
    DateFinish text,
    IsUpdated bool NOT NULL DEFAULT true,
    IsDeleted bool NOT NULL DEFAULT false,
    DateCreate timestamp NOT NULL DEFAULT now(),
    DateChange timestamp NOT NULL DEFAULT now()
);

-- Documents queued for a device (GetQtyStackDocs counts these rows).
CREATE TABLE StackDocs (
    ID serial PRIMARY KEY,
    Device_ID int NOT NULL,
    User_ID int,                 -- the user the document is queued for (NULL: any user)
    DocType int NOT NULL,        -- 1 delivery, 2 delivery refund, 3 delivery task
    Doc_ID int NOT NULL,
    DateAdd timestamp NOT NULL DEFAULT now(),
    DateSent timestamp,          -- set when the device got it; Remove...FromStack deletes sent rows
    CONSTRAINT stackdocs_doc UNIQUE (Device_ID, DocType, Doc_ID)
);

-- Document lines queued for a device.
CREATE TABLE StackDocDetails (
    ID serial PRIMARY KEY,
    Device_ID int NOT NULL,
    DetailType int NOT NULL,     -- 1 delivery detail, 2 delivery refund detail
    Detail_ID int NOT NULL,
    DateAdd timestamp NOT NULL DEFAULT now(),
    DateSent timestamp,
    CONSTRAINT stackdocdetails_detail UNIQUE (Device_ID, DetailType, Detail_ID)
);

CREATE TABLE GPSStacks (
    ID serial PRIMARY KEY,
    Kind int NOT NULL DEFAULT 0,  -- 0 AddGPSStacks, 1 delivery (AddGPSDeliveryStack), 2 seller (AddGPSSellerStack)
    Date text,
    Latitude numeric,
    Longitude numeric,
    User_ID int,
    Delivery_ID int,
    DeliveryRefund_ID int,
    DeliveryTask_ID int,
    Order_ID int,
    OrderRefund_ID int,
    DateAdd timestamp NOT NULL DEFAULT now()
);

CREATE TABLE ZReports (
    ID serial PRIMARY KEY,
    Device_ID int,
    DeviceSN text,
    Date text,
    KKMNumber text,
    SessionNumber int,
    ChequeQty int,
    NotSentQty int,
    LastSentDate timestamp,
    CashierName text,
    DateAdd timestamp NOT NULL DEFAULT now()
);

CREATE TABLE Reports (
    ID serial PRIMARY KEY,
    Device_ID int,
    DeviceSN text,
    User_ID int,
    DeliverySumOfCash numeric NOT NULL DEFAULT 0,
    DeliverySumOfCard numeric NOT NULL DEFAULT 0,
    DeliveryRefundSumOfCash numeric NOT NULL DEFAULT 0,
    DeliveryRefundSumOfCard numeric NOT NULL DEFAULT 0,
    OrderSumOfCash numeric NOT NULL DEFAULT 0,
    OrderSumOfCard numeric NOT NULL DEFAULT 0,
    OrderRefundSumOfCash numeric NOT NULL DEFAULT 0,
    OrderRefundSumOfCard numeric NOT NULL DEFAULT 0,
    SumOfPrepayment numeric NOT NULL DEFAULT 0,
    DateAdd timestamp NOT NULL DEFAULT now()
);

CREATE TABLE ReportDetails (
    ID serial PRIMARY KEY,
    Report_ID int NOT NULL REFERENCES Reports (ID),
    Delivery_ID int,
    DeliveryRefund_ID int,
    DeliveryTask_ID int,
    Order_ID int,
    OrderRefund_ID int
);

-- ---------------------------------------------------------------------------------------------
-- Helpers (not procedures of the C# code)
-- ---------------------------------------------------------------------------------------------

-- Queue a document for a device and user; queuing again makes a sent row unsent.
CREATE OR REPLACE FUNCTION del_queue_doc(p_device int, p_user int, p_type int, p_doc int) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
    IF p_device IS NULL OR p_doc IS NULL THEN
        RETURN;
    END IF;
    INSERT INTO StackDocs AS s (Device_ID, User_ID, DocType, Doc_ID)
    VALUES (p_device, NULLIF(p_user, 0), p_type, p_doc)
    ON CONFLICT ON CONSTRAINT stackdocs_doc
    DO UPDATE SET User_ID = EXCLUDED.User_ID, DateAdd = now(), DateSent = NULL;
END $$;

CREATE OR REPLACE FUNCTION del_queue_detail(p_device int, p_type int, p_detail int) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
    IF p_device IS NULL OR p_detail IS NULL THEN
        RETURN;
    END IF;
    INSERT INTO StackDocDetails AS s (Device_ID, DetailType, Detail_ID)
    VALUES (p_device, p_type, p_detail)
    ON CONFLICT ON CONSTRAINT stackdocdetails_detail
    DO UPDATE SET DateAdd = now(), DateSent = NULL;
END $$;

CREATE OR REPLACE FUNCTION del_device_id(p_sn text) RETURNS int
LANGUAGE sql STABLE AS $$
    SELECT dv.ID FROM Devices dv WHERE dv.SN = p_sn ORDER BY dv.ID LIMIT 1
$$;

-- An id written as text ('5', '', null) as int, or NULL.
CREATE OR REPLACE FUNCTION del_int(p text) RETURNS int
LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN btrim(p) ~ '^-?[0-9]{1,9}$' THEN NULLIF(btrim(p)::int, 0) END
$$;

-- Documents inserted with a device (by SN or id) are queued for it and their user.
CREATE OR REPLACE FUNCTION del_doc_insert() RETURNS trigger
LANGUAGE plpgsql AS $$
BEGIN
    IF NEW.Device_ID IS NULL AND COALESCE(NEW.DeviceSN, '') <> '' THEN
        NEW.Device_ID := del_device_id(NEW.DeviceSN);
    END IF;
    IF NEW.Device_ID IS NOT NULL AND COALESCE(NEW.DeviceSN, '') = '' THEN
        NEW.DeviceSN := (SELECT dv.SN FROM Devices dv WHERE dv.ID = NEW.Device_ID);
    END IF;
    PERFORM del_queue_doc(NEW.Device_ID, NEW.User_ID, TG_ARGV[0]::int, NEW.ID);
    RETURN NEW;
END $$;

CREATE OR REPLACE FUNCTION del_doc_change() RETURNS trigger
LANGUAGE plpgsql AS $$
BEGIN
    NEW.DateChange := now();
    RETURN NEW;
END $$;

CREATE TRIGGER deliveries_insert BEFORE INSERT ON Deliveries FOR EACH ROW EXECUTE FUNCTION del_doc_insert('1');
CREATE TRIGGER deliveryrefunds_insert BEFORE INSERT ON DeliveryRefunds FOR EACH ROW EXECUTE FUNCTION del_doc_insert('2');
CREATE TRIGGER deliverytasks_insert BEFORE INSERT ON DeliveryTasks FOR EACH ROW EXECUTE FUNCTION del_doc_insert('3');
CREATE TRIGGER deliveries_change BEFORE UPDATE ON Deliveries FOR EACH ROW EXECUTE FUNCTION del_doc_change();
CREATE TRIGGER deliveryrefunds_change BEFORE UPDATE ON DeliveryRefunds FOR EACH ROW EXECUTE FUNCTION del_doc_change();
CREATE TRIGGER deliverytasks_change BEFORE UPDATE ON DeliveryTasks FOR EACH ROW EXECUTE FUNCTION del_doc_change();

-- Documents that name the device by SN only (imported before the device was registered) are
-- bound to it and queued when the device asks.
CREATE OR REPLACE FUNCTION del_adopt_docs(p_device int, p_sn text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE r record;
BEGIN
    IF p_device IS NULL THEN RETURN; END IF;
    FOR r IN UPDATE Deliveries d SET Device_ID = p_device
             WHERE d.Device_ID IS NULL AND d.DeviceSN = p_sn RETURNING d.ID, d.User_ID LOOP
        PERFORM del_queue_doc(p_device, r.User_ID, 1, r.ID);
    END LOOP;
    FOR r IN UPDATE DeliveryRefunds d SET Device_ID = p_device
             WHERE d.Device_ID IS NULL AND d.DeviceSN = p_sn RETURNING d.ID, d.User_ID LOOP
        PERFORM del_queue_doc(p_device, r.User_ID, 2, r.ID);
    END LOOP;
    FOR r IN UPDATE DeliveryTasks d SET Device_ID = p_device
             WHERE d.Device_ID IS NULL AND d.DeviceSN = p_sn RETURNING d.ID, d.User_ID LOOP
        PERFORM del_queue_doc(p_device, r.User_ID, 3, r.ID);
    END LOOP;
END $$;

-- Moves a document to a new owner (user, and device when known) and queues it for the new
-- device, and for the old device when the device changed. Answers 1/0.
CREATE OR REPLACE FUNCTION del_move_doc(p_type int, p_doc int, p_device int, p_user int) RETURNS int
LANGUAGE plpgsql AS $$
DECLARE
    v_old_device int;
    v_old_user int;
    v_device int;
BEGIN
    IF p_type = 1 THEN
        SELECT d.Device_ID, d.User_ID INTO v_old_device, v_old_user FROM Deliveries d WHERE d.ID = p_doc AND NOT d.IsDeleted;
    ELSIF p_type = 2 THEN
        SELECT d.Device_ID, d.User_ID INTO v_old_device, v_old_user FROM DeliveryRefunds d WHERE d.ID = p_doc AND NOT d.IsDeleted;
    ELSE
        SELECT d.Device_ID, d.User_ID INTO v_old_device, v_old_user FROM DeliveryTasks d WHERE d.ID = p_doc AND NOT d.IsDeleted;
    END IF;
    IF NOT FOUND THEN
        RETURN 0;
    END IF;
    v_device := COALESCE(p_device, v_old_device);
    IF p_type = 1 THEN
        UPDATE Deliveries d SET Device_ID = v_device, User_ID = p_user, IsUpdated = true,
               DeviceSN = COALESCE((SELECT dv.SN FROM Devices dv WHERE dv.ID = v_device), d.DeviceSN)
        WHERE d.ID = p_doc;
    ELSIF p_type = 2 THEN
        UPDATE DeliveryRefunds d SET Device_ID = v_device, User_ID = p_user, IsUpdated = true,
               DeviceSN = COALESCE((SELECT dv.SN FROM Devices dv WHERE dv.ID = v_device), d.DeviceSN)
        WHERE d.ID = p_doc;
    ELSE
        UPDATE DeliveryTasks d SET Device_ID = v_device, User_ID = p_user, IsUpdated = true,
               DeviceSN = COALESCE((SELECT dv.SN FROM Devices dv WHERE dv.ID = v_device), d.DeviceSN)
        WHERE d.ID = p_doc;
    END IF;
    IF v_device IS DISTINCT FROM v_old_device OR p_user IS DISTINCT FROM v_old_user THEN
        PERFORM del_queue_doc(v_device, p_user, p_type, p_doc);
        IF v_old_device IS NOT NULL AND v_old_device IS DISTINCT FROM v_device THEN
            -- the old device learns that the document has a new owner
            PERFORM del_queue_doc(v_old_device, v_old_user, p_type, p_doc);
        END IF;
        IF v_device IS DISTINCT FROM v_old_device THEN
            -- the new device gets every live line of the document
            IF p_type = 1 THEN
                PERFORM del_queue_detail(v_device, 1, dd.ID) FROM DeliveryDetails dd WHERE dd.Delivery_ID = p_doc AND NOT dd.IsDeleted;
            ELSIF p_type = 2 THEN
                PERFORM del_queue_detail(v_device, 2, dd.ID) FROM DeliveryRefundDetails dd WHERE dd.DeliveryRefund_ID = p_doc AND NOT dd.IsDeleted;
            END IF;
        END IF;
    END IF;
    RETURN 1;
END $$;

-- The device a user works on: the one of the user's most recently changed document.
CREATE OR REPLACE FUNCTION del_user_device(p_user int) RETURNS int
LANGUAGE sql STABLE AS $$
    SELECT x.Device_ID FROM (
        SELECT d.Device_ID, d.DateChange FROM Deliveries d WHERE d.User_ID = p_user AND d.Device_ID IS NOT NULL
        UNION ALL
        SELECT d.Device_ID, d.DateChange FROM DeliveryRefunds d WHERE d.User_ID = p_user AND d.Device_ID IS NOT NULL
        UNION ALL
        SELECT d.Device_ID, d.DateChange FROM DeliveryTasks d WHERE d.User_ID = p_user AND d.Device_ID IS NOT NULL
    ) x ORDER BY x.DateChange DESC LIMIT 1
$$;

-- ---------------------------------------------------------------------------------------------
-- Import from the back office (exchange folder): XML written by XmlSerializer for
-- SolriFen.Objects.Deliveries / DeliveryDetails / DeliveryPayments:
--   <Deliveries><List><Delivery><OutID/>...<DeviceSN/>...<IsDeleted/><PayStatus_OutID/>
--   <DocStatus_OutID/><User_OutID/></Delivery></List></Deliveries>
--   <DeliveryDetails><List><DeliveryDetail><Qty/><Price/><SumOfSale/><PercentOfSale/><NDS/>
--   <ArtChar_OutID/><Delivery_OutID/>...<IsDeleted/><FiscalTags/></DeliveryDetail></List></DeliveryDetails>
--   <DeliveryPayments><List><DeliveryPayment><Value/><TypePay/><Delivery_OutID/><CardValue/>
--   <CardHolder/><CardTransactionID/><IsPrepayed/><IsDeleted/></DeliveryPayment></List></DeliveryPayments>
-- (elements of null strings are left out).
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION ImportDeliveries(xml text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE
    r record;
    v_id int;
    v_device int;
    v_user int;
    v_old_device int;
    v_old_user int;
BEGIN
    FOR r IN
        SELECT x.* FROM XMLTABLE('/Deliveries/List/Delivery' PASSING CatalogueXml(ImportDeliveries.xml) COLUMNS
            OutID text PATH 'OutID', Date text PATH 'Date', DateStart text PATH 'DateStart',
            DateFrom text PATH 'DateFrom', DateTo text PATH 'DateTo', Number text PATH 'Number',
            Barcode text PATH 'Barcode', TypePay int PATH 'TypePay', Comment text PATH 'Comment',
            Phones text PATH 'Phones', Email text PATH 'Email', Address text PATH 'Address',
            ClientName text PATH 'ClientName', Manager text PATH 'Manager', FiscalTags text PATH 'FiscalTags',
            DeviceSN text PATH 'DeviceSN', Priority int PATH 'Priority', IsDeleted boolean PATH 'IsDeleted',
            PayStatus_OutID text PATH 'PayStatus_OutID', DocStatus_OutID text PATH 'DocStatus_OutID',
            User_OutID text PATH 'User_OutID') x
        WHERE COALESCE(x.OutID, '') <> ''
    LOOP
        v_device := del_device_id(r.DeviceSN);
        v_user := (SELECT u.ID FROM Users u WHERE u.OutID = r.User_OutID ORDER BY u.ID LIMIT 1);
        SELECT d.ID, d.Device_ID, d.User_ID INTO v_id, v_old_device, v_old_user FROM Deliveries d WHERE d.OutID = r.OutID;
        IF v_id IS NULL THEN
            IF COALESCE(r.IsDeleted, false) THEN
                CONTINUE;
            END IF;
            -- the insert trigger queues it for its device and user
            INSERT INTO Deliveries (OutID, Date, DateStart, DateFrom, DateTo, Number, Barcode, TypePay, Comment,
                Phones, Email, Address, ClientName, Manager, FiscalTags, DeviceSN, Device_ID, Priority, User_ID,
                DocStatus_ID, PayStatus_ID, IsUpdated, IsDeleted)
            VALUES (r.OutID, r.Date, r.DateStart, r.DateFrom, r.DateTo, r.Number, r.Barcode, COALESCE(r.TypePay, 0),
                r.Comment, r.Phones, r.Email, r.Address, r.ClientName, r.Manager, r.FiscalTags, r.DeviceSN, v_device,
                COALESCE(r.Priority, 0), v_user,
                (SELECT s.ID FROM DocStatuses s WHERE s.OutID = r.DocStatus_OutID ORDER BY s.ID LIMIT 1),
                (SELECT s.ID FROM PayStatuses s WHERE s.OutID = r.PayStatus_OutID ORDER BY s.ID LIMIT 1),
                true, false);
        ELSE
            UPDATE Deliveries d SET Date = r.Date, DateStart = r.DateStart, DateFrom = r.DateFrom, DateTo = r.DateTo,
                Number = r.Number, Barcode = r.Barcode, TypePay = COALESCE(r.TypePay, 0), Comment = r.Comment,
                Phones = r.Phones, Email = r.Email, Address = r.Address, ClientName = r.ClientName,
                Manager = r.Manager, FiscalTags = r.FiscalTags, DeviceSN = r.DeviceSN,
                Device_ID = COALESCE(v_device, CASE WHEN r.DeviceSN IS DISTINCT FROM d.DeviceSN THEN NULL ELSE d.Device_ID END),
                Priority = COALESCE(r.Priority, 0), User_ID = v_user,
                DocStatus_ID = (SELECT s.ID FROM DocStatuses s WHERE s.OutID = r.DocStatus_OutID ORDER BY s.ID LIMIT 1),
                PayStatus_ID = (SELECT s.ID FROM PayStatuses s WHERE s.OutID = r.PayStatus_OutID ORDER BY s.ID LIMIT 1),
                IsUpdated = true, IsDeleted = COALESCE(r.IsDeleted, false)
            WHERE d.ID = v_id;
            PERFORM del_queue_doc(v_device, v_user, 1, v_id);
            IF v_old_device IS NOT NULL AND v_old_device IS DISTINCT FROM v_device THEN
                PERFORM del_queue_doc(v_old_device, v_old_user, 1, v_id);
            END IF;
        END IF;
    END LOOP;
END $$;

CREATE OR REPLACE FUNCTION ImportDeliveryDetails(xml text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE
    r record;
    v_delivery record;
    v_artchar int;
    v_id int;
BEGIN
    FOR r IN
        SELECT x.* FROM XMLTABLE('/DeliveryDetails/List/DeliveryDetail' PASSING CatalogueXml(ImportDeliveryDetails.xml) COLUMNS
            Qty numeric PATH 'Qty', Price numeric PATH 'Price', SumOfSale numeric PATH 'SumOfSale',
            PercentOfSale numeric PATH 'PercentOfSale', NDS int PATH 'NDS', ArtChar_OutID text PATH 'ArtChar_OutID',
            Delivery_OutID text PATH 'Delivery_OutID', FiscalTags text PATH 'FiscalTags',
            IsDeleted boolean PATH 'IsDeleted') x
    LOOP
        SELECT d.ID, d.Device_ID, d.User_ID INTO v_delivery FROM Deliveries d WHERE d.OutID = r.Delivery_OutID;
        v_artchar := (SELECT ac.ID FROM ArtChars ac WHERE ac.OutID = r.ArtChar_OutID ORDER BY ac.ID LIMIT 1);
        IF v_delivery.ID IS NULL OR v_artchar IS NULL THEN
            CONTINUE;
        END IF;
        -- a line is keyed by its delivery and article characteristic (lines have no OutID)
        SELECT dd.ID INTO v_id FROM DeliveryDetails dd
        WHERE dd.Delivery_ID = v_delivery.ID AND dd.ArtChar_ID = v_artchar AND dd.CanceledFrom_ID IS NULL
        ORDER BY dd.ID LIMIT 1;
        IF v_id IS NULL THEN
            IF COALESCE(r.IsDeleted, false) THEN
                CONTINUE;
            END IF;
            INSERT INTO DeliveryDetails (Delivery_ID, ArtChar_ID, Qty, Price, SumOfSale, PercentOfSale, NDS, FiscalTags,
                IsUpdated, IsDeleted)
            VALUES (v_delivery.ID, v_artchar, COALESCE(r.Qty, 0), COALESCE(r.Price, 0), COALESCE(r.SumOfSale, 0),
                COALESCE(r.PercentOfSale, 0), COALESCE(r.NDS, 0),
                COALESCE(r.FiscalTags, (SELECT ac.FiscalTags FROM ArtChars ac WHERE ac.ID = v_artchar)), true, false)
            RETURNING ID INTO v_id;
        ELSE
            UPDATE DeliveryDetails dd SET Qty = COALESCE(r.Qty, 0), Price = COALESCE(r.Price, 0),
                SumOfSale = COALESCE(r.SumOfSale, 0), PercentOfSale = COALESCE(r.PercentOfSale, 0),
                NDS = COALESCE(r.NDS, 0), FiscalTags = COALESCE(r.FiscalTags, dd.FiscalTags),
                IsUpdated = true, IsDeleted = COALESCE(r.IsDeleted, false)
            WHERE dd.ID = v_id;
        END IF;
        -- the delivery is sent again and the device rebuilds its lines
        UPDATE Deliveries d SET IsUpdated = true, IsNeedClearDetails = true WHERE d.ID = v_delivery.ID;
        PERFORM del_queue_doc(v_delivery.Device_ID, v_delivery.User_ID, 1, v_delivery.ID);
        PERFORM del_queue_detail(v_delivery.Device_ID, 1, v_id);
    END LOOP;
END $$;

CREATE OR REPLACE FUNCTION ImportDeliveryPayments(xml text) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE
    r record;
    v_delivery record;
    v_id int;
BEGIN
    FOR r IN
        SELECT x.* FROM XMLTABLE('/DeliveryPayments/List/DeliveryPayment' PASSING CatalogueXml(ImportDeliveryPayments.xml) COLUMNS
            Value numeric PATH 'Value', TypePay int PATH 'TypePay', Delivery_OutID text PATH 'Delivery_OutID',
            CardValue text PATH 'CardValue', CardHolder text PATH 'CardHolder',
            CardTransactionID text PATH 'CardTransactionID', IsPrepayed boolean PATH 'IsPrepayed',
            IsDeleted boolean PATH 'IsDeleted') x
    LOOP
        SELECT d.ID, d.Device_ID, d.User_ID INTO v_delivery FROM Deliveries d WHERE d.OutID = r.Delivery_OutID;
        IF v_delivery.ID IS NULL THEN
            CONTINUE;
        END IF;
        -- an imported payment is keyed by its delivery and type of payment (payments have no OutID)
        SELECT p.ID INTO v_id FROM DeliveryPayments p
        WHERE p.Delivery_ID = v_delivery.ID AND p.TypePay = COALESCE(r.TypePay, 0) AND p.IsImported
        ORDER BY p.ID LIMIT 1;
        IF v_id IS NULL THEN
            IF COALESCE(r.IsDeleted, false) THEN
                CONTINUE;
            END IF;
            INSERT INTO DeliveryPayments (Delivery_ID, Value, TypePay, CardValue, CardHolder, CardTransactionID,
                IsPrepayed, IsImported, IsUpdated)
            VALUES (v_delivery.ID, COALESCE(r.Value, 0), COALESCE(r.TypePay, 0), r.CardValue, r.CardHolder,
                r.CardTransactionID, COALESCE(r.IsPrepayed, false), true, true);
        ELSE
            UPDATE DeliveryPayments p SET Value = COALESCE(r.Value, 0), CardValue = r.CardValue,
                CardHolder = r.CardHolder, CardTransactionID = r.CardTransactionID,
                IsPrepayed = COALESCE(r.IsPrepayed, false), IsUpdated = true, IsDeleted = COALESCE(r.IsDeleted, false)
            WHERE p.ID = v_id;
        END IF;
        UPDATE Deliveries d SET IsUpdated = true WHERE d.ID = v_delivery.ID;
        PERFORM del_queue_doc(v_delivery.Device_ID, v_delivery.User_ID, 1, v_delivery.ID);
    END LOOP;
END $$;

-- ---------------------------------------------------------------------------------------------
-- Downloads to the device
-- ---------------------------------------------------------------------------------------------

-- Row types of the three document downloads: their column DeviceSN has the name of an input
-- parameter, which RETURNS TABLE does not allow.
CREATE TYPE DeviceDeliveryRow AS (ServerID int, Date text, DateStart text, DateFrom text, DateTo text, Number text,
    Barcode text, TypePay int, IsUnloaded bool, Comment text, Phones text, Email text, Address text, ClientName text,
    Manager text, Priority int, DeviceSN text, FiscalTags text, DocStatus_ServerID int, PayStatus_ServerID int,
    User_ServerID int, IsNeedClearDetails bool, IsUpdated bool, IsDeleted bool);
CREATE TYPE DeviceDeliveryRefundRow AS (ServerID int, Delivery_ServerID int, Date text, DateStart text, DateFrom text,
    DateTo text, Number text, Barcode text, TypePay int, Comment text, Phones text, Email text, Address text,
    ClientName text, Manager text, Priority int, DeviceSN text, FiscalTags text, DocStatus_ServerID int,
    PayStatus_ServerID int, User_ServerID int, IsNeedClearDetails bool, IsUpdated bool, IsDeleted bool);
CREATE TYPE DeviceDeliveryTaskRow AS (ServerID int, Date text, DateStart text, DateFrom text, DateTo text, Number text,
    Barcode text, Description text, Comment text, Phones text, Address text, Manager text, ClientName text,
    Priority int, DeviceSN text, DocStatus_ServerID int, User_ServerID int, IsUpdated bool, IsDeleted bool);

CREATE OR REPLACE FUNCTION DeviceGetDeliveries(DeviceSN text, User_ID int)
RETURNS SETOF DeviceDeliveryRow
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_device int := del_device_id(DeviceSN);
    v_user int := COALESCE(User_ID, 0);
BEGIN
    PERFORM del_adopt_docs(v_device, DeviceSN);
    UPDATE StackDocs s SET DateSent = now()
    WHERE s.Device_ID = v_device AND s.DocType = 1 AND (COALESCE(s.User_ID, 0) = 0 OR s.User_ID = v_user);
    RETURN QUERY
    SELECT d.ID, d.Date, d.DateStart, d.DateFrom, d.DateTo, d.Number, d.Barcode, d.TypePay, d.IsUnloaded,
        d.Comment, d.Phones, d.Email, d.Address, d.ClientName, d.Manager, d.Priority,
        COALESCE((SELECT dv.SN::text FROM Devices dv WHERE dv.ID = d.Device_ID), d.DeviceSN), d.FiscalTags,
        COALESCE(d.DocStatus_ID, 0), COALESCE(d.PayStatus_ID, 0), COALESCE(d.User_ID, 0),
        d.IsNeedClearDetails, d.IsUpdated, d.IsDeleted
    FROM StackDocs s JOIN Deliveries d ON d.ID = s.Doc_ID
    WHERE s.Device_ID = v_device AND s.DocType = 1 AND (COALESCE(s.User_ID, 0) = 0 OR s.User_ID = v_user)
    ORDER BY d.Priority DESC, d.ID;
END $$;

CREATE OR REPLACE FUNCTION DeviceGetDeliveryDetails(DeviceSN text, Delivery_ID int)
RETURNS TABLE (ServerID int, Qty numeric, Price numeric, SumOfSale numeric, PercentOfSale numeric, NDS int,
    Delivery_ServerID int, ArtChar_ServerID int, DeliveryReasonCancel_ServerID int, CommentCancel text,
    IsCanceled bool, IsUpdated bool, IsDeleted bool, FiscalTags text)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_device int := del_device_id(DeviceSN);
BEGIN
    UPDATE StackDocDetails s SET DateSent = now()
    FROM DeliveryDetails dd
    WHERE s.Device_ID = v_device AND s.DetailType = 1 AND s.Detail_ID = dd.ID AND dd.Delivery_ID = Delivery_ID;
    RETURN QUERY
    SELECT dd.ID, dd.Qty, dd.Price, dd.SumOfSale, dd.PercentOfSale, dd.NDS, dd.Delivery_ID,
        COALESCE(dd.ArtChar_ID, 0), COALESCE(dd.DeliveryReasonCancel_ID, 0), dd.CommentCancel,
        dd.IsCanceled, dd.IsUpdated, dd.IsDeleted, dd.FiscalTags
    FROM DeliveryDetails dd
    WHERE dd.Delivery_ID = Delivery_ID
      AND (NOT dd.IsDeleted OR EXISTS (SELECT 1 FROM StackDocDetails s
                                      WHERE s.Device_ID = v_device AND s.DetailType = 1 AND s.Detail_ID = dd.ID))
    ORDER BY dd.ID;
END $$;

CREATE OR REPLACE FUNCTION GetDeliveryPayments(DeliveryID int)
RETURNS TABLE (ServerID int, Value numeric, TypePay int, IsPrepayed bool)
LANGUAGE sql AS $$
    SELECT p.ID, p.Value, p.TypePay, p.IsPrepayed
    FROM DeliveryPayments p
    WHERE p.Delivery_ID = $1 AND NOT p.IsDeleted
    ORDER BY p.ID
$$;

CREATE OR REPLACE FUNCTION GetDeliveryArts(Delivery_ID int)
RETURNS TABLE (ServerID int, Name text, CategoryID int, Description text)
LANGUAGE sql AS $$
    SELECT a.ID, a.Name::text, COALESCE(a.Category_ID, 0)::int, a.Description::text
    FROM Arts a
    WHERE a.ID IN (SELECT ac.Art_ID FROM DeliveryDetails dd JOIN ArtChars ac ON ac.ID = dd.ArtChar_ID
                   WHERE dd.Delivery_ID = $1 AND NOT dd.IsDeleted)
    ORDER BY a.ID
$$;

CREATE OR REPLACE FUNCTION DeviceGetDeliveryRefunds(DeviceSN text, User_ID int)
RETURNS SETOF DeviceDeliveryRefundRow
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_device int := del_device_id(DeviceSN);
    v_user int := COALESCE(User_ID, 0);
BEGIN
    PERFORM del_adopt_docs(v_device, DeviceSN);
    UPDATE StackDocs s SET DateSent = now()
    WHERE s.Device_ID = v_device AND s.DocType = 2 AND (COALESCE(s.User_ID, 0) = 0 OR s.User_ID = v_user);
    RETURN QUERY
    SELECT d.ID, COALESCE(d.Delivery_ID, 0), d.Date, d.DateStart, d.DateFrom, d.DateTo, d.Number, d.Barcode,
        d.TypePay, d.Comment, d.Phones, d.Email, d.Address, d.ClientName, d.Manager, d.Priority,
        COALESCE((SELECT dv.SN::text FROM Devices dv WHERE dv.ID = d.Device_ID), d.DeviceSN), d.FiscalTags,
        COALESCE(d.DocStatus_ID, 0), COALESCE(d.PayStatus_ID, 0), COALESCE(d.User_ID, 0),
        d.IsNeedClearDetails, d.IsUpdated, d.IsDeleted
    FROM StackDocs s JOIN DeliveryRefunds d ON d.ID = s.Doc_ID
    WHERE s.Device_ID = v_device AND s.DocType = 2 AND (COALESCE(s.User_ID, 0) = 0 OR s.User_ID = v_user)
    ORDER BY d.Priority DESC, d.ID;
END $$;

-- A deleted line is removed, so the device gets live lines only.
CREATE OR REPLACE FUNCTION DeviceGetDeliveryRefundDetails(DeviceSN text, DeliveryRefund_ID int)
RETURNS TABLE (ServerID int, Qty numeric, Price numeric, SumOfSale numeric, PercentOfSale numeric, NDS int,
    DeliveryRefund_ServerID int, ArtChar_ServerID int, IsUpdated bool, IsDeleted bool, FiscalTags text)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_device int := del_device_id(DeviceSN);
BEGIN
    UPDATE StackDocDetails s SET DateSent = now()
    FROM DeliveryRefundDetails dd
    WHERE s.Device_ID = v_device AND s.DetailType = 2 AND s.Detail_ID = dd.ID AND dd.DeliveryRefund_ID = DeliveryRefund_ID;
    RETURN QUERY
    SELECT dd.ID, dd.Qty, dd.Price, dd.SumOfSale, dd.PercentOfSale, dd.NDS, dd.DeliveryRefund_ID,
        COALESCE(dd.ArtChar_ID, 0), dd.IsUpdated, dd.IsDeleted, dd.FiscalTags
    FROM DeliveryRefundDetails dd
    WHERE dd.DeliveryRefund_ID = DeliveryRefund_ID AND NOT dd.IsDeleted
    ORDER BY dd.ID;
END $$;

CREATE OR REPLACE FUNCTION GetDeliveryRefundPayments(DeliveryRefundID int)
RETURNS TABLE (ServerID int, Value numeric, TypePay int, IsPrepayed bool)
LANGUAGE sql AS $$
    SELECT p.ID, p.Value, p.TypePay, p.IsPrepayed
    FROM DeliveryRefundPayments p
    WHERE p.DeliveryRefund_ID = $1 AND NOT p.IsDeleted
    ORDER BY p.ID
$$;

CREATE OR REPLACE FUNCTION GetDeliveryRefundArts(DeliveryRefund_ID int)
RETURNS TABLE (ServerID int, Name text, CategoryID int, Description text)
LANGUAGE sql AS $$
    SELECT a.ID, a.Name::text, COALESCE(a.Category_ID, 0)::int, a.Description::text
    FROM Arts a
    WHERE a.ID IN (SELECT ac.Art_ID FROM DeliveryRefundDetails dd JOIN ArtChars ac ON ac.ID = dd.ArtChar_ID
                   WHERE dd.DeliveryRefund_ID = $1 AND NOT dd.IsDeleted)
    ORDER BY a.ID
$$;

CREATE OR REPLACE FUNCTION DeviceGetDeliveryTasks(DeviceSN text, User_ID int)
RETURNS SETOF DeviceDeliveryTaskRow
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_device int := del_device_id(DeviceSN);
    v_user int := COALESCE(User_ID, 0);
BEGIN
    PERFORM del_adopt_docs(v_device, DeviceSN);
    UPDATE StackDocs s SET DateSent = now()
    WHERE s.Device_ID = v_device AND s.DocType = 3 AND (COALESCE(s.User_ID, 0) = 0 OR s.User_ID = v_user);
    RETURN QUERY
    SELECT d.ID, d.Date, d.DateStart, d.DateFrom, d.DateTo, d.Number, d.Barcode, d.Description, d.Comment,
        d.Phones, d.Address, d.Manager, d.ClientName, d.Priority,
        COALESCE((SELECT dv.SN::text FROM Devices dv WHERE dv.ID = d.Device_ID), d.DeviceSN),
        COALESCE(d.DocStatus_ID, 0), COALESCE(d.User_ID, 0), d.IsUpdated, d.IsDeleted
    FROM StackDocs s JOIN DeliveryTasks d ON d.ID = s.Doc_ID
    WHERE s.Device_ID = v_device AND s.DocType = 3 AND (COALESCE(s.User_ID, 0) = 0 OR s.User_ID = v_user)
    ORDER BY d.Priority DESC, d.ID;
END $$;

-- ---------------------------------------------------------------------------------------------
-- The device's stack: documents it has stored leave the queue
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION DeviceRemoveDeliveriesFromStack(DeviceSN text) RETURNS void
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_device int := del_device_id(DeviceSN);
BEGIN
    WITH gone AS (DELETE FROM StackDocs s WHERE s.Device_ID = v_device AND s.DocType = 1 AND s.DateSent IS NOT NULL
                  RETURNING s.Doc_ID)
    UPDATE Deliveries d SET IsNeedClearDetails = false FROM gone WHERE d.ID = gone.Doc_ID AND d.IsNeedClearDetails;
END $$;

CREATE OR REPLACE FUNCTION DeviceRemoveDeliveryDetailsFromStack(DeviceSN text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM StackDocDetails s WHERE s.Device_ID = del_device_id($1) AND s.DetailType = 1 AND s.DateSent IS NOT NULL
$$;

CREATE OR REPLACE FUNCTION DeviceRemoveDeliveryRefundsFromStack(DeviceSN text) RETURNS void
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_device int := del_device_id(DeviceSN);
BEGIN
    WITH gone AS (DELETE FROM StackDocs s WHERE s.Device_ID = v_device AND s.DocType = 2 AND s.DateSent IS NOT NULL
                  RETURNING s.Doc_ID)
    UPDATE DeliveryRefunds d SET IsNeedClearDetails = false FROM gone WHERE d.ID = gone.Doc_ID AND d.IsNeedClearDetails;
END $$;

CREATE OR REPLACE FUNCTION DeviceRemoveDeliveryRefundDetailsFromStack(DeviceSN text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM StackDocDetails s WHERE s.Device_ID = del_device_id($1) AND s.DetailType = 2 AND s.DateSent IS NOT NULL
$$;

CREATE OR REPLACE FUNCTION DeviceRemoveDeliveryTasksFromStack(DeviceSN text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM StackDocs s WHERE s.Device_ID = del_device_id($1) AND s.DocType = 3 AND s.DateSent IS NOT NULL
$$;

-- ---------------------------------------------------------------------------------------------
-- Taking, owner changes, cancel and finish
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION DeviceTakeDelivery(DeviceSN text, InnerUserID int, InnerDeliveryID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    IF del_move_doc(1, InnerDeliveryID, del_device_id(DeviceSN), InnerUserID) = 0 THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    UPDATE Deliveries d SET IsTaken = true, DateTaken = now() WHERE d.ID = InnerDeliveryID;
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceTakeDeliveryRefund(DeviceSN text, InnerUserID int, InnerDeliveryRefundID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    IF del_move_doc(2, InnerDeliveryRefundID, del_device_id(DeviceSN), InnerUserID) = 0 THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    UPDATE DeliveryRefunds d SET IsTaken = true, DateTaken = now() WHERE d.ID = InnerDeliveryRefundID;
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceTakeDeliveryTask(DeviceSN text, InnerUserID int, InnerDeliveryTaskID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    IF del_move_doc(3, InnerDeliveryTaskID, del_device_id(DeviceSN), InnerUserID) = 0 THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    UPDATE DeliveryTasks d SET IsTaken = true, DateTaken = now() WHERE d.ID = InnerDeliveryTaskID;
    RETURN QUERY SELECT 1;
END $$;

-- NewDevice_ID 0 (the device calls pass 0): the device the new user works on, else the same device.
CREATE OR REPLACE FUNCTION ChangeDeliveryOwner(Delivery_ID int, NewDevice_ID int, NewUser_ID int, FromDevice int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT del_move_doc(1, Delivery_ID,
        COALESCE(NULLIF(NewDevice_ID, 0), del_user_device(NewUser_ID)), NewUser_ID);
END $$;

CREATE OR REPLACE FUNCTION ChangeDeliveryRefundOwner(DeliveryRefund_ID int, NewDevice_ID int, NewUser_ID int, FromDevice int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT del_move_doc(2, DeliveryRefund_ID,
        COALESCE(NULLIF(NewDevice_ID, 0), del_user_device(NewUser_ID)), NewUser_ID);
END $$;

CREATE OR REPLACE FUNCTION ChangeDeliveryTaskOwner(DeliveryTask_ID int, NewDevice_ID int, NewUser_ID int, FromDevice int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT del_move_doc(3, DeliveryTask_ID,
        COALESCE(NULLIF(NewDevice_ID, 0), del_user_device(NewUser_ID)), NewUser_ID);
END $$;

CREATE OR REPLACE FUNCTION DeviceSetDeliveryIsCanceled(InnerID int, IsCancel boolean, CancelReason text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET IsCanceled = COALESCE(IsCancel, false), CancelReason = CancelReason
    WHERE d.ID = InnerID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceSetDeliveryRefundIsCanceled(InnerID int, IsCancel boolean, CancelReason text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds d SET IsCanceled = COALESCE(IsCancel, false), CancelReason = CancelReason
    WHERE d.ID = InnerID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceSetDeliveryTaskIsCanceled(InnerID int, IsCancel boolean, CancelReason text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryTasks d SET IsCanceled = COALESCE(IsCancel, false), CancelReason = CancelReason
    WHERE d.ID = InnerID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- Finishing again answers 1 (a device may repeat the call).
CREATE OR REPLACE FUNCTION DeviceFinishDelivery(OrderID int, DateOfFinishStr text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET IsFinished = true,
        DateFinish = COALESCE(NULLIF(DateOfFinishStr, ''), to_char(now(), 'YYYY-MM-DD HH24:MI:SS'))
    WHERE d.ID = OrderID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceFinishDeliveryRefund(RefundID int, DateOfFinishStr text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds d SET IsFinished = true,
        DateFinish = COALESCE(NULLIF(DateOfFinishStr, ''), to_char(now(), 'YYYY-MM-DD HH24:MI:SS'))
    WHERE d.ID = RefundID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceFinishDeliveryTask(DeliveryTaskID int, DateOfFinishStr text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryTasks d SET IsFinished = true,
        DateFinish = COALESCE(NULLIF(DateOfFinishStr, ''), to_char(now(), 'YYYY-MM-DD HH24:MI:SS'))
    WHERE d.ID = DeliveryTaskID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------------------------------------------------------------------------------------------
-- Delivery changes made on the device
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryBuyerCard(DeliveryID int, Value int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET BuyerCard_ID = NULLIF(Value, 0) WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryEmail(DeliveryID int, Email text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET Email = Email WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryTypePay(DeliveryID int, TypePay int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET TypePay = COALESCE(TypePay, 0) WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryAddress(DeliveryID int, Address text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET Address = Address WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryComment(DeliveryID int, Comment text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET Comment = Comment WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryChequeData(DeliveryID int, KKMNumber text, KKMSessionNumber int,
    ChequeNumber text, ChequeDatePrint text, FiscalNumber text, FiscalReason text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET KKMNumber = KKMNumber, KKMSessionNumber = KKMSessionNumber, ChequeNumber = ChequeNumber,
        ChequeDatePrint = ChequeDatePrint, FiscalNumber = FiscalNumber, FiscalReason = FiscalReason
    WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryDocStatus(DeliveryID int, DocStatusID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET DocStatus_ID = DocStatusID WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryPayStatus(DeliveryID int, PayStatusID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET PayStatus_ID = PayStatusID WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryClientNotificationType(DeliveryID int, NotificationType int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE Deliveries d SET ClientNotificationType = NotificationType WHERE d.ID = DeliveryID AND NOT d.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddDeliveryPayment(DeliveryID int, Value numeric, CardValue text, CardHolder text,
    CardTransactionID text, TypePay int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Deliveries d WHERE d.ID = DeliveryID AND NOT d.IsDeleted) THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    INSERT INTO DeliveryPayments (Delivery_ID, Value, TypePay, CardValue, CardHolder, CardTransactionID, IsPrepayed, IsUpdated)
    VALUES (DeliveryID, COALESCE(Value, 0), COALESCE(TypePay, 0), CardValue, CardHolder, CardTransactionID, false, false);
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddDeliveryPrepayment(User_ID int, SumPrepayment numeric)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO DeliveryPrepayments (User_ID, SumPrepayment) VALUES (User_ID, COALESCE(SumPrepayment, 0));
    RETURN QUERY SELECT 1;
END $$;

-- Cancels QtyCanceled of a line. Less than the whole line splits it: the line keeps the rest and
-- a new canceled line (CanceledFrom_ID = the line) gets the canceled quantity. Answers the ServerID
-- of the canceled line, no row when the line does not exist.
CREATE OR REPLACE FUNCTION DeviceCancelDeliveryDetail(DeliveryDetail_InnerID int, QtyCanceled numeric,
    DeliveryReasonCancel_InnerID int, CommentCancel text)
RETURNS TABLE (ServerID int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v record;
    v_qty numeric;
    v_reason int := NULLIF(DeliveryReasonCancel_InnerID, 0);
    v_id int;
BEGIN
    SELECT dd.* INTO v FROM DeliveryDetails dd JOIN Deliveries d ON d.ID = dd.Delivery_ID
    WHERE dd.ID = DeliveryDetail_InnerID AND NOT dd.IsDeleted AND NOT dd.IsCanceled AND NOT d.IsDeleted;
    IF NOT FOUND THEN
        RETURN;
    END IF;
    v_qty := COALESCE(QtyCanceled, v.Qty);
    IF v_qty <= 0 THEN
        RETURN;
    END IF;
    IF v_qty >= v.Qty THEN
        UPDATE DeliveryDetails dd SET IsCanceled = true, DeliveryReasonCancel_ID = v_reason, CommentCancel = CommentCancel
        WHERE dd.ID = v.ID;
        v_id := v.ID;
    ELSE
        UPDATE DeliveryDetails dd SET Qty = dd.Qty - v_qty,
            SumOfSale = CASE WHEN dd.Qty = 0 THEN dd.SumOfSale ELSE round(dd.SumOfSale * (dd.Qty - v_qty) / dd.Qty, 2) END
        WHERE dd.ID = v.ID;
        INSERT INTO DeliveryDetails (Delivery_ID, ArtChar_ID, Qty, Price, SumOfSale, PercentOfSale, NDS, FiscalTags,
            IsCanceled, DeliveryReasonCancel_ID, CommentCancel, CanceledFrom_ID, IsUpdated)
        VALUES (v.Delivery_ID, v.ArtChar_ID, v_qty, v.Price,
            CASE WHEN v.Qty = 0 THEN 0 ELSE v.SumOfSale - round(v.SumOfSale * (v.Qty - v_qty) / v.Qty, 2) END,
            v.PercentOfSale, v.NDS, v.FiscalTags, true, v_reason, CommentCancel, v.ID, false)
        RETURNING ID INTO v_id;
    END IF;
    RETURN QUERY SELECT v_id;
END $$;

-- Takes a cancel back: a split-off line goes back into its line. The C# caller reads ServerID and
-- compares it with 1, so this answers ServerID 1 on success and 0 otherwise.
CREATE OR REPLACE FUNCTION DeviceRecancelDeliveryDetail(DeliveryDetail_InnerID int)
RETURNS TABLE (ServerID int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v record;
BEGIN
    SELECT dd.* INTO v FROM DeliveryDetails dd JOIN Deliveries d ON d.ID = dd.Delivery_ID
    WHERE dd.ID = DeliveryDetail_InnerID AND NOT dd.IsDeleted AND dd.IsCanceled AND NOT d.IsDeleted;
    IF NOT FOUND THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    IF v.CanceledFrom_ID IS NOT NULL
       AND EXISTS (SELECT 1 FROM DeliveryDetails p WHERE p.ID = v.CanceledFrom_ID AND NOT p.IsDeleted AND NOT p.IsCanceled) THEN
        UPDATE DeliveryDetails p SET Qty = p.Qty + v.Qty, SumOfSale = p.SumOfSale + v.SumOfSale WHERE p.ID = v.CanceledFrom_ID;
        UPDATE DeliveryDetails dd SET IsDeleted = true, IsCanceled = false WHERE dd.ID = v.ID;
        -- the device learns of the merged-away line with the next download of the lines
        PERFORM del_queue_detail(d.Device_ID, 1, v.ID) FROM Deliveries d WHERE d.ID = v.Delivery_ID;
    ELSE
        UPDATE DeliveryDetails dd SET IsCanceled = false, DeliveryReasonCancel_ID = NULL, CommentCancel = NULL
        WHERE dd.ID = v.ID;
    END IF;
    RETURN QUERY SELECT 1;
END $$;

-- ---------------------------------------------------------------------------------------------
-- Delivery refunds
-- ---------------------------------------------------------------------------------------------

-- A refund of a delivery, made on the device; it copies the client from the delivery and is queued
-- for the device and user (insert trigger). No row when the delivery does not exist.
CREATE OR REPLACE FUNCTION DeviceCreateDeliveryRefund(DeviceSN text, DeliveryInnerID int, User_ID int,
    DateOfCreateStr text, FiscalTags text)
RETURNS TABLE (ServerID int, Date text, Number text, Comment text)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_id int;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Deliveries d WHERE d.ID = DeliveryInnerID AND NOT d.IsDeleted) THEN
        RETURN;
    END IF;
    INSERT INTO DeliveryRefunds (Delivery_ID, Date, DateStart, Barcode, TypePay, Phones, Email, Address, ClientName,
        Manager, Priority, FiscalTags, DeviceSN, Device_ID, User_ID, DocStatus_ID, PayStatus_ID, IsUpdated)
    SELECT d.ID, COALESCE(NULLIF(DateOfCreateStr, ''), to_char(now(), 'YYYY-MM-DD HH24:MI:SS')),
        COALESCE(NULLIF(DateOfCreateStr, ''), to_char(now(), 'YYYY-MM-DD HH24:MI:SS')), d.Barcode, d.TypePay,
        d.Phones, d.Email, d.Address, d.ClientName, d.Manager, d.Priority, FiscalTags, DeviceSN,
        del_device_id(DeviceSN), User_ID, d.DocStatus_ID, d.PayStatus_ID, false
    FROM Deliveries d WHERE d.ID = DeliveryInnerID
    RETURNING ID INTO v_id;
    -- the device drops refunds without a number
    UPDATE DeliveryRefunds r SET Number = COALESCE(NULLIF(d.Number, ''), 'D' || d.ID) || '/R' || r.ID
    FROM Deliveries d WHERE r.ID = v_id AND d.ID = r.Delivery_ID;
    RETURN QUERY SELECT r.ID, r.Date, r.Number, COALESCE(r.Comment, '') FROM DeliveryRefunds r WHERE r.ID = v_id;
END $$;

CREATE OR REPLACE FUNCTION DeviceDeleteDeliveryRefund(DeliveryRefund_ID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v record;
BEGIN
    UPDATE DeliveryRefunds r SET IsDeleted = true, IsUpdated = true
    WHERE r.ID = DeliveryRefund_ID AND NOT r.IsDeleted
    RETURNING r.ID, r.Device_ID, r.User_ID INTO v;
    IF NOT FOUND THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    -- devices holding it get the deletion
    PERFORM del_queue_doc(v.Device_ID, v.User_ID, 2, v.ID);
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddDeliveryRefundDetail(DeliveryRefund_ID int, Qty numeric, Price numeric,
    SumOfSale numeric, NDS int, ArtChar_ID int, PercentOfSale numeric)
RETURNS TABLE (ServerID int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_refund record;
    v_id int;
BEGIN
    SELECT r.ID, r.Delivery_ID INTO v_refund FROM DeliveryRefunds r WHERE r.ID = DeliveryRefund_ID AND NOT r.IsDeleted;
    IF NOT FOUND THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    INSERT INTO DeliveryRefundDetails (DeliveryRefund_ID, ArtChar_ID, Qty, Price, SumOfSale, PercentOfSale, NDS, FiscalTags)
    VALUES (DeliveryRefund_ID, ArtChar_ID, COALESCE(Qty, 0), COALESCE(Price, 0), COALESCE(SumOfSale, 0),
        COALESCE(PercentOfSale, 0), COALESCE(NDS, 0),
        COALESCE((SELECT dd.FiscalTags FROM DeliveryDetails dd
                  WHERE dd.Delivery_ID = v_refund.Delivery_ID AND dd.ArtChar_ID = ArtChar_ID AND dd.FiscalTags IS NOT NULL
                  ORDER BY dd.ID LIMIT 1),
                 (SELECT ac.FiscalTags FROM ArtChars ac WHERE ac.ID = ArtChar_ID)))
    RETURNING ID INTO v_id;
    RETURN QUERY SELECT v_id;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundDetail(Detail_ID int, Qty numeric)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefundDetails dd SET Qty = COALESCE(Qty, dd.Qty),
        SumOfSale = CASE WHEN dd.Qty = 0 THEN dd.SumOfSale ELSE round(dd.SumOfSale * COALESCE(Qty, dd.Qty) / dd.Qty, 2) END
    WHERE dd.ID = Detail_ID AND NOT dd.IsDeleted
      AND EXISTS (SELECT 1 FROM DeliveryRefunds r WHERE r.ID = dd.DeliveryRefund_ID AND NOT r.IsDeleted);
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceDeleteDeliveryRefundDetail(Detail_ID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    DELETE FROM StackDocDetails s WHERE s.DetailType = 2 AND s.Detail_ID = Detail_ID;
    DELETE FROM DeliveryRefundDetails dd WHERE dd.ID = Detail_ID;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddDeliveryRefundPayment(DeliveryRefundID int, Value numeric, CardValue text,
    CardHolder text, CardTransactionID text, TypePay int, IsPrepayed boolean)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    IF NOT EXISTS (SELECT 1 FROM DeliveryRefunds r WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted) THEN
        RETURN QUERY SELECT 0;
        RETURN;
    END IF;
    INSERT INTO DeliveryRefundPayments (DeliveryRefund_ID, Value, TypePay, CardValue, CardHolder, CardTransactionID, IsPrepayed)
    VALUES (DeliveryRefundID, COALESCE(Value, 0), COALESCE(TypePay, 0), CardValue, CardHolder, CardTransactionID,
        COALESCE(IsPrepayed, false));
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundEmail(DeliveryRefundID int, Email text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET Email = Email WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundTypePay(DeliveryRefundID int, TypePay int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET TypePay = COALESCE(TypePay, 0) WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundChequeData(DeliveryRefundID int, KKMNumber text,
    KKMSessionNumber int, ChequeNumber text, ChequeDatePrint text, FiscalNumber text, FiscalReason text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET KKMNumber = KKMNumber, KKMSessionNumber = KKMSessionNumber,
        ChequeNumber = ChequeNumber, ChequeDatePrint = ChequeDatePrint, FiscalNumber = FiscalNumber,
        FiscalReason = FiscalReason
    WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundAddress(DeliveryRefundID int, Address text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET Address = Address WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- The C# caller names the refund id @DeliveryID.
CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundComment(DeliveryID int, Comment text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET Comment = Comment WHERE r.ID = DeliveryID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundDocStatus(DeliveryRefundID int, DocStatusID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET DocStatus_ID = DocStatusID WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundPayStatus(DeliveryRefundID int, PayStatusID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET PayStatus_ID = PayStatusID WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryRefundClientNotificationType(DeliveryRefundID int, NotificationType int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryRefunds r SET ClientNotificationType = NotificationType WHERE r.ID = DeliveryRefundID AND NOT r.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------------------------------------------------------------------------------------------
-- Delivery tasks
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryTaskComment(DeliveryTaskID int, Comment text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryTasks t SET Comment = Comment WHERE t.ID = DeliveryTaskID AND NOT t.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION DeviceUpdateDeliveryTaskDocStatus(DeliveryTaskID int, DocStatusID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE DeliveryTasks t SET DocStatus_ID = DocStatusID WHERE t.ID = DeliveryTaskID AND NOT t.IsDeleted;
    RETURN QUERY SELECT CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------------------------------------------------------------------------------------------
-- GPS tracks, Z-reports, shift reports
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION DeviceAddGPSStack(Date text, Latitude numeric, Longitude numeric, User_ID text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO GPSStacks (Kind, Date, Latitude, Longitude, User_ID)
    VALUES (0, Date, Latitude, Longitude, del_int(User_ID));
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddDeliveryGPSStack(Date text, Latitude numeric, Longitude numeric, User_ID text,
    Delivery_ID int, DeliveryRefund_ID int, DeliveryTask_ID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO GPSStacks (Kind, Date, Latitude, Longitude, User_ID, Delivery_ID, DeliveryRefund_ID, DeliveryTask_ID)
    VALUES (1, Date, Latitude, Longitude, del_int(User_ID), NULLIF(Delivery_ID, 0), NULLIF(DeliveryRefund_ID, 0),
        NULLIF(DeliveryTask_ID, 0));
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddSellerGPSStack(Date text, Latitude numeric, Longitude numeric, User_ID text,
    Order_ID int, OrderRefund_ID int)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO GPSStacks (Kind, Date, Latitude, Longitude, User_ID, Order_ID, OrderRefund_ID)
    VALUES (2, Date, Latitude, Longitude, del_int(User_ID), NULLIF(Order_ID, 0), NULLIF(OrderRefund_ID, 0));
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddZReport(DeviceSN text, Date text, KKMNumber text, SessionNumber int,
    ChequeQty int, NotSentQty int, LastSentDate text, CashierName text)
RETURNS TABLE (IsSuccess int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO ZReports (Device_ID, DeviceSN, Date, KKMNumber, SessionNumber, ChequeQty, NotSentQty, LastSentDate, CashierName)
    VALUES (del_device_id(DeviceSN), DeviceSN, Date, KKMNumber, SessionNumber, ChequeQty, NotSentQty,
        NULLIF(btrim(LastSentDate), '')::timestamp, CashierName);
    RETURN QUERY SELECT 1;
END $$;

CREATE OR REPLACE FUNCTION DeviceAddReport(DeliverySumOfCash numeric, DeliverySumOfCard numeric,
    DeliveryRefundSumOfCash numeric, DeliveryRefundSumOfCard numeric, OrderSumOfCash numeric, OrderSumOfCard numeric,
    OrderRefundSumOfCash numeric, OrderRefundSumOfCard numeric, SumOfPrepayment numeric, User_ID text, DeviceSN text)
RETURNS TABLE (InnerID int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    v_id int;
BEGIN
    INSERT INTO Reports (Device_ID, DeviceSN, User_ID, DeliverySumOfCash, DeliverySumOfCard, DeliveryRefundSumOfCash,
        DeliveryRefundSumOfCard, OrderSumOfCash, OrderSumOfCard, OrderRefundSumOfCash, OrderRefundSumOfCard, SumOfPrepayment)
    VALUES (del_device_id(DeviceSN), DeviceSN, del_int(User_ID), COALESCE(DeliverySumOfCash, 0), COALESCE(DeliverySumOfCard, 0),
        COALESCE(DeliveryRefundSumOfCash, 0), COALESCE(DeliveryRefundSumOfCard, 0), COALESCE(OrderSumOfCash, 0),
        COALESCE(OrderSumOfCard, 0), COALESCE(OrderRefundSumOfCash, 0), COALESCE(OrderRefundSumOfCard, 0),
        COALESCE(SumOfPrepayment, 0))
    RETURNING ID INTO v_id;
    RETURN QUERY SELECT v_id;
END $$;

-- One row per document of the report (the others sent as 0).
CREATE OR REPLACE FUNCTION DeviceAddReportDetail(Report_ID int, Delivery_ID int, DeliveryRefund_ID int,
    DeliveryTask_ID int, Order_ID int, OrderRefund_ID int) RETURNS void
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO ReportDetails (Report_ID, Delivery_ID, DeliveryRefund_ID, DeliveryTask_ID, Order_ID, OrderRefund_ID)
    VALUES (Report_ID, NULLIF(Delivery_ID, 0), NULLIF(DeliveryRefund_ID, 0), NULLIF(DeliveryTask_ID, 0),
        NULLIF(Order_ID, 0), NULLIF(OrderRefund_ID, 0));
END $$;

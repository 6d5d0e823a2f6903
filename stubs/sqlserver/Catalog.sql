-- Part of the SQL Server stand-in: run in each database on first use. Case-insensitive text,
-- and the parts of SQL Server's catalog that the portal reads, in the schema dbo.
CREATE EXTENSION IF NOT EXISTS citext;
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE OR REPLACE VIEW dbo.sysobjects AS
  SELECT c.oid::int AS id, c.relname::citext AS name, 'U'::text AS xtype, 'U'::text AS type
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND c.relkind = 'r';
CREATE OR REPLACE VIEW dbo.syscolumns AS
  SELECT a.attrelid::int AS id, a.attname::citext AS name, a.atttypid::int AS xtype,
    (CASE WHEN a.attlen > 0 THEN a.attlen ELSE a.atttypmod END)::int AS length, a.attnum::int AS colorder
  FROM pg_attribute a WHERE a.attnum > 0 AND NOT a.attisdropped;
CREATE OR REPLACE VIEW dbo.systypes AS
  SELECT t.oid::int AS xtype, t.typname::citext AS name, t.typlen::int AS length FROM pg_type t;
CREATE OR REPLACE VIEW dbo.own_tables AS
  SELECT table_catalog::text AS table_catalog, table_schema::text AS table_schema,
    table_name::text AS table_name, table_type::text AS table_type
  FROM information_schema.tables WHERE table_schema = 'public';
CREATE OR REPLACE FUNCTION dbo.object_id(name text) RETURNS int AS
  $$ SELECT to_regclass('public.' || quote_ident(lower(replace(replace(replace(name, 'dbo.', ''), '[', ''), ']', ''))))::oid::int $$
  LANGUAGE sql STABLE;
CREATE OR REPLACE FUNCTION dbo.tsql_like(pattern text) RETURNS text AS
  $$ SELECT regexp_replace(replace(pattern, '\', '\\'), '\[(.)\]', '\\\1', 'g') $$
  LANGUAGE sql IMMUTABLE;

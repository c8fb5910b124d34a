-- The MES database stand-in: one schema for each MES area, each table with the columns under the
-- names that the code reads. Loading it drops and recreates every schema, so the data is gone.
SET client_min_messages = warning;
DROP SCHEMA IF EXISTS wip, job, mama, carma, evaprod, andon, clm, ua, pa CASCADE;
CREATE SCHEMA wip;
CREATE SCHEMA job;
CREATE SCHEMA mama;
CREATE SCHEMA carma;
CREATE SCHEMA evaprod;
CREATE SCHEMA andon;
CREATE SCHEMA clm;
CREATE SCHEMA ua;
CREATE SCHEMA pa;

CREATE TABLE wip.t_wip (
    unit_id text,
    id_type text,
    pre_unit_id text,
    order_info text,
    updated timestamp,
    equipment text,
    station text,
    desc_short text,
    checkin integer,
    fail integer,
    yield integer,
    loss integer,
    lock_id text,
    lock_comment text,
    material text,
    subset_id text,
    process text
);

CREATE TABLE wip.t_wip_his (LIKE wip.t_wip);

CREATE TABLE wip.t_build (
    parent_id text,
    parent_id_type text,
    part_id text,
    part_id_type text,
    description text,
    created timestamp,
    removed timestamp
);

CREATE TABLE job.t_job (
    job_id text PRIMARY KEY,
    job_type text,
    order_number text,
    product_definition text,
    product_group text,
    product_type text,
    target_start timestamp,
    target_end timestamp,
    process_start timestamp,
    process_end timestamp,
    created timestamp,
    updated timestamp,
    history_updated timestamp,
    terminate_at timestamp,
    qty_total integer,
    qty_started integer,
    qty_yield integer,
    qty_loss integer,
    qty_removed integer,
    qty_received integer,
    qty_yield_total integer,
    qty_yield_target integer,
    lock_descript text
);

CREATE TABLE job.t_job_step (
    job_id text,
    process_step_id integer,
    process_step text,
    equipment_list text,
    description_short text,
    flow_attribute text,
    qty_process_start integer,
    qty_process_end integer,
    qty_checkin integer,
    qty_yield integer,
    qty_yield_total integer,
    qty_fail integer,
    qty_loss integer
);

CREATE TABLE job.t_job_step_flow (
    job_id text,
    process_step_id integer,
    next_process_step integer,
    successor_type text
);

CREATE TABLE mama.t_mat_def (
    mat_def_id text PRIMARY KEY,
    part_number text,
    part_name text
);

CREATE TABLE mama.t_mat_container (
    part_id text,
    part_id_type text,
    mat_def_id text REFERENCES mama.t_mat_def,
    lock_descript text,
    user_comment text
);

CREATE TABLE carma.t_carrier (
    car_id text PRIMARY KEY,
    qty integer,
    operator text,
    user_comment text,
    created timestamp,
    updated timestamp,
    lock_descript text,
    lock_comment text,
    lock_operator text,
    lock_created timestamp
);

CREATE TABLE carma.t_car_subunit (
    car_id text,
    car_id_type text,
    car_type text,
    transaction_type text,
    pos_id text,
    subunit_id text,
    subunit_id_type text,
    created timestamp,
    updated timestamp,
    deleted timestamp
);

CREATE TABLE carma.t_car_subunit_log (LIKE carma.t_car_subunit);

CREATE TABLE evaprod.pd_lfd_run (
    runid text,
    id_type text,
    run_key_prt text,
    run_seq_key text,
    run_date timestamp,
    result text,
    bin_num text,
    station text,
    material text,
    tsw text,
    tsw_version text,
    tsw_type text,
    testplan text,
    testplan_version text,
    testplan_group text,
    job text
);

CREATE TABLE evaprod.pd_lfd_ted (
    run_key_prt text,
    run_seq_key text,
    order_id integer,
    sub_order_id integer,
    test_id text,
    description text,
    result text,
    value real,
    min_val real,
    max_val real,
    value_type text,
    attribute text,
    test_textinfo text
);

CREATE TABLE evaprod.pd_lfd_ted2 (
    run_key_prt text,
    run_seq_key text,
    txt_info text
);

CREATE TABLE andon.t_line (
    prod_line text PRIMARY KEY,
    standard_hourly_qty integer,
    administrator text,
    prduct_definition_in text,
    prduct_definition_out text,
    bu text
);

CREATE TABLE andon.t_hour_target (
    prod_line text,
    affected_hour timestamp,
    target_qty integer,
    yield_qty integer,
    first_pass_qty integer,
    target_updated_by text,
    target_updated timestamp,
    hour_comment text
);

CREATE TABLE andon.t_station (
    prod_line text,
    visualisation_name text,
    equipment text,
    operator text,
    first_escalation integer,
    second_escalation integer,
    checked_transaction_type text,
    visualisation_flow integer,
    is_first text,
    is_last text,
    is_locked text,
    last_used timestamp
);

CREATE TABLE andon.t_station_hour (
    equipment text,
    affected_hour timestamp,
    first_pass_qty integer,
    first_fail_qty integer,
    yield_qty integer,
    run_qty integer
);

CREATE TABLE clm.t_entry (
    parent_key_id text,
    entry_id text PRIMARY KEY,
    entry_name text,
    entry_type text,
    entry_desc text,
    key_name text,
    key_type text,
    key_desc text,
    division text,
    created timestamp,
    updated timestamp
);

CREATE TABLE clm.t_text_value (
    entry_id text,
    text_value text
);

CREATE TABLE ua.t_user (
    login_name text PRIMARY KEY,
    password text,
    description text,
    first_name text,
    last_name text
);

CREATE TABLE pa.t_analysis (
    unit_id text,
    created timestamp,
    operator text,
    user_comment text
);

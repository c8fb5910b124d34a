SELECT job.job_type, job.order_number, job.product_definition, job.product_group, job.product_type,
       job.target_start, job.target_end, job.process_start, job.process_end, job.created, job.updated,
       job.history_updated, job.terminate_at, job.qty_total, job.qty_started, job.qty_yield, job.qty_loss,
       job.qty_removed, job.qty_received, job.qty_yield_total, job.qty_yield_target, job.lock_descript
FROM job.t_job job
WHERE job.job_id = ':jobId'
